using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Shipment
{
    /// <summary>
    /// ShipmentShipTo
    /// </summary>
    [DataContract]
    public class ShipmentShipTo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentShipTo" /> class.
        /// </summary>
        /// <param name="name">name.</param>
        /// <param name="attentionName">attentionName.</param>
        /// <param name="companyDisplayableName">companyDisplayableName (not used here).</param>
        /// <param name="taxIdentificationNumber">taxIdentificationNumber (not used here).</param>
        /// <param name="phone">phone.</param>
        /// <param name="faxNumber">faxNumber (not used here).</param>
        /// <param name="eMailAddress">eMailAddress (not used here).</param>
        /// <param name="address">address.</param>
        /// <param name="locationID">locationID (not used here).</param>
        public ShipmentShipTo(string name = null, string attentionName = null, object companyDisplayableName = null, object taxIdentificationNumber = null, ShipToPhone phone = null, object faxNumber = null, object eMailAddress = null, ShipToAddress address = null, object locationID = null)
        {
            // Only the members this engine uses are kept; the other parameters hold their places.
            this.Name = name;
            this.AttentionName = attentionName;
            this.Phone = phone;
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
        /// Gets or Sets Phone
        /// </summary>
        [DataMember(Name="Phone", EmitDefaultValue=false)]
        public ShipToPhone Phone { get; set; }

        /// <summary>
        /// Gets or Sets Address
        /// </summary>
        [DataMember(Name="Address", EmitDefaultValue=false)]
        public ShipToAddress Address { get; set; }
    }
}
