using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace UPSAPI.Model.Shipment
{ 
    /// <summary>
    /// Data model for the premium care form. All five members are required at construction.
    /// </summary>
    [DataContract]
    public class InternationalFormsUPSPremiumCareForm :  IEquatable<InternationalFormsUPSPremiumCareForm>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternationalFormsUPSPremiumCareForm" /> class.
        /// </summary>
        /// <param name="shipmentDate">Local departure date of the shipment as yyyyMMdd ex. 20111229. (required).</param>
        /// <param name="pageSize">A: A4, 8.27 x 11.69 inches; B: Letter, 8 x 10 inches; C: Thermal 6 x 4 inch.  (required).</param>
        /// <param name="printType">Possible values:  PDF  (Default) SFP HTML ZPL EPL GIF. (required).</param>
        /// <param name="numOfCopies">Specify the num of copies of the form to produce. (required).</param>
        /// <param name="languageForUPSPremiumCare">LanguageForUPSPremiumCare (required).</param>
        public InternationalFormsUPSPremiumCareForm(string shipmentDate = null, string pageSize = null, string printType = null, string numOfCopies = null, UPSPremiumCareFormLanguageForUPSPremiumCare languageForUPSPremiumCare = null)
        {
            // to ensure "shipmentDate" is required (not null)
            if (shipmentDate == null)
            {
                // The date is kept as a string. It is not checked against the yyyyMMdd pattern or
                // parsed into a calendar date.
                throw new InvalidDataException("shipmentDate is a required property for InternationalFormsUPSPremiumCareForm and cannot be null");
            }
            else
            {
                this.ShipmentDate = shipmentDate;
            }
            // to ensure "pageSize" is required (not null)
            if (pageSize == null)
            {
                // Any non-null page size is accepted; the letter codes listed in the member doc
                // are not enforced.
                throw new InvalidDataException("pageSize is a required property for InternationalFormsUPSPremiumCareForm and cannot be null");
            }
            else
            {
                this.PageSize = pageSize;
            }
            // to ensure "printType" is required (not null)
            if (printType == null)
            {
                // The print type is not checked against the listed formats, and no default is
                // filled in when it is omitted.
                throw new InvalidDataException("printType is a required property for InternationalFormsUPSPremiumCareForm and cannot be null");
            }
            else
            {
                this.PrintType = printType;
            }
            // to ensure "numOfCopies" is required (not null)
            if (numOfCopies == null)
            {
                // The copy count is a string, so "0", negative numbers or non-numeric text all
                // pass this check.
                throw new InvalidDataException("numOfCopies is a required property for InternationalFormsUPSPremiumCareForm and cannot be null");
            }
            else
            {
                this.NumOfCopies = numOfCopies;
            }
            // to ensure "languageForUPSPremiumCare" is required (not null)
            if (languageForUPSPremiumCare == null)
            {
                // This is the only required member of an object type. Whether it is complete is up
                // to its own class.
                throw new InvalidDataException("languageForUPSPremiumCare is a required property for InternationalFormsUPSPremiumCareForm and cannot be null");
            }
            else
            {
                this.LanguageForUPSPremiumCare = languageForUPSPremiumCare;
            }
        }
        
        /// <summary>
        /// Local departure date of the shipment as yyyyMMdd ex. 20111229
        /// </summary>
        /// <value>Local departure date of the shipment as yyyyMMdd ex. 20111229</value>
        [DataMember(Name="ShipmentDate", EmitDefaultValue=false)]
        public string ShipmentDate { get; set; }
        /// <summary>
        /// A: A4, 8.27 x 11.69 inches; B: Letter, 8 x 10 inches; C: Thermal 6 x 4 inch. 
        /// </summary>
        /// <value>A: A4, 8.27 x 11.69 inches; B: Letter, 8 x 10 inches; C: Thermal 6 x 4 inch. </value>
        [DataMember(Name="PageSize", EmitDefaultValue=false)]
        public string PageSize { get; set; }
        /// <summary>
        /// Possible values:  PDF  (Default) SFP HTML ZPL EPL GIF
        /// </summary>
        /// <value>Possible values:  PDF  (Default) SFP HTML ZPL EPL GIF</value>
        [DataMember(Name="PrintType", EmitDefaultValue=false)]
        public string PrintType { get; set; }
        /// <summary>
        /// Specify the num of copies of the form to produce.
        /// </summary>
        /// <value>Specify the num of copies of the form to produce.</value>
        [DataMember(Name="NumOfCopies", EmitDefaultValue=false)]
        public string NumOfCopies { get; set; }
        /// <summary>
        /// Gets or Sets LanguageForUPSPremiumCare
        /// </summary>
        [DataMember(Name="LanguageForUPSPremiumCare", EmitDefaultValue=false)]
        public UPSPremiumCareFormLanguageForUPSPremiumCare LanguageForUPSPremiumCare { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class InternationalFormsUPSPremiumCareForm {\n");
            sb.Append("  ShipmentDate: ").Append(ShipmentDate).Append("\n");
            sb.Append("  PageSize: ").Append(PageSize).Append("\n");
            sb.Append("  PrintType: ").Append(PrintType).Append("\n");
            sb.Append("  NumOfCopies: ").Append(NumOfCopies).Append("\n");
            sb.Append("  LanguageForUPSPremiumCare: ").Append(LanguageForUPSPremiumCare).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
      /// <summary>
      /// Returns the JSON string presentation of the object
      /// </summary>
      /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as InternationalFormsUPSPremiumCareForm);
        }

        /// <summary>
        /// Returns true if InternationalFormsUPSPremiumCareForm instances are equal
        /// </summary>
        /// <param name="other">Instance of InternationalFormsUPSPremiumCareForm to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(InternationalFormsUPSPremiumCareForm other)
        {
            if (other == null)
                return false;

            // These are ordinal string comparisons, so "pdf" and "PDF" are different print types.
            return 
                (
                    this.ShipmentDate == other.ShipmentDate ||
                    this.ShipmentDate != null &&
                    this.ShipmentDate.Equals(other.ShipmentDate)
                ) && 
                (
                    this.PageSize == other.PageSize ||
                    this.PageSize != null &&
                    this.PageSize.Equals(other.PageSize)
                ) && 
                (
                    this.PrintType == other.PrintType ||
                    this.PrintType != null &&
                    this.PrintType.Equals(other.PrintType)
                ) && 
                (
                    this.NumOfCopies == other.NumOfCopies ||
                    this.NumOfCopies != null &&
                    this.NumOfCopies.Equals(other.NumOfCopies)
                ) && 
                (
                    this.LanguageForUPSPremiumCare == other.LanguageForUPSPremiumCare ||
                    this.LanguageForUPSPremiumCare != null &&
                    this.LanguageForUPSPremiumCare.Equals(other.LanguageForUPSPremiumCare)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = 41;
                
                // Each member is null-checked even though the constructor forbids nulls, because
                // the public setters can clear them later.
                if (this.ShipmentDate != null)
                    hash = hash * 59 + this.ShipmentDate.GetHashCode();
                
                if (this.PageSize != null)
                    hash = hash * 59 + this.PageSize.GetHashCode();
                
                if (this.PrintType != null)
                    hash = hash * 59 + this.PrintType.GetHashCode();
                
                if (this.NumOfCopies != null)
                    hash = hash * 59 + this.NumOfCopies.GetHashCode();
                
                if (this.LanguageForUPSPremiumCare != null)
                    hash = hash * 59 + this.LanguageForUPSPremiumCare.GetHashCode();
                
                return hash;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always succeeds; the constructor's null checks are the only validation.
            yield break;
        }
    }
}
