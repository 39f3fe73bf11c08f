using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// Shipper
    /// </summary>
    [DataContract]
    public class Shipper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Shipper" /> class.
        /// </summary>
        /// <param name="name">name.</param>
        /// <param name="attentionName">attentionName.</param>
        /// <param name="shipperNumber">shipperNumber.</param>
        /// <param name="address">address.</param>
        public Shipper(string name = null, string attentionName = null, string shipperNumber = null, ShipperAddress address = null)
        {
            this.Name = name;
            this.AttentionName = attentionName;
            this.ShipperNumber = shipperNumber;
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
        /// Gets or Sets ShipperNumber
        /// </summary>
        [DataMember(Name="ShipperNumber", EmitDefaultValue=false)]
        public string ShipperNumber { get; set; }

        /// <summary>
        /// Gets or Sets Address
        /// </summary>
        [DataMember(Name="Address", EmitDefaultValue=false)]
        public ShipperAddress Address { get; set; }
    }
}
