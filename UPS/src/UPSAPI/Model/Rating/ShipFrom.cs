using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// ShipFrom
    /// </summary>
    [DataContract]
    public class ShipFrom
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipFrom" /> class.
        /// </summary>
        /// <param name="name">name.</param>
        /// <param name="attentionName">attentionName.</param>
        /// <param name="address">address.</param>
        public ShipFrom(string name = null, string attentionName = null, ShipFromAddress address = null)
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
        public ShipFromAddress Address { get; set; }
    }
}
