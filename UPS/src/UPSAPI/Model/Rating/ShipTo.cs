using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// ShipTo
    /// </summary>
    [DataContract]
    public class ShipTo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipTo" /> class.
        /// </summary>
        /// <param name="name">name.</param>
        /// <param name="attentionName">attentionName.</param>
        /// <param name="address">address.</param>
        public ShipTo(string name = null, string attentionName = null, ShipToAddress address = null)
        {
            this.Name = name;
            this.AttentionName = attentionName;
            this.Address = address;
        }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets AttentionName
        /// </summary>
        [DataMember(Name="AttentionName", EmitDefaultValue=false)]
        public string AttentionName { get; set; }

        /// <summary>
        /// Gets or Sets Address
        /// </summary>
        [DataMember(Name="Address", EmitDefaultValue=false)]
        public ShipToAddress Address { get; set; }
    }
}
