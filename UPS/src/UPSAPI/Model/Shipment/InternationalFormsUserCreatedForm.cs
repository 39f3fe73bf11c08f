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
    /// Data model for references to forms the user created. It holds a list of document IDs.
    /// </summary>
    [DataContract]
    public class InternationalFormsUserCreatedForm :  IEquatable<InternationalFormsUserCreatedForm>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternationalFormsUserCreatedForm" /> class.
        /// </summary>
        /// <param name="documentID">UserCreatedFormDocumentID (required).</param>
        public InternationalFormsUserCreatedForm(List<string> documentID = null)
        {
            // to ensure "documentID" is required (not null)
            if (documentID == null)
            {
                // Only a null list is rejected. An empty list passes and, since it is not null, is
                // still serialized.
                throw new InvalidDataException("documentID is a required property for InternationalFormsUserCreatedForm and cannot be null");
            }
            else
            {
                // The list is stored by reference. The caller and this object share it.
                this.DocumentID = documentID;
            }
        }
        
        /// <summary>
        /// UserCreatedFormDocumentID
        /// </summary>
        /// <value>UserCreatedFormDocumentID</value>
        [DataMember(Name="DocumentID", EmitDefaultValue=false)]
        public List<string> DocumentID { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class InternationalFormsUserCreatedForm {\n");
            // This prints the list's type name, not the IDs it contains.
            sb.Append("  DocumentID: ").Append(DocumentID).Append("\n");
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
            return this.Equals(obj as InternationalFormsUserCreatedForm);
        }

        /// <summary>
        /// Returns true if InternationalFormsUserCreatedForm instances are equal
        /// </summary>
        /// <param name="other">Instance of InternationalFormsUserCreatedForm to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(InternationalFormsUserCreatedForm other)
        {
            if (other == null)
                return false;

            // The IDs are compared in order, so the same IDs in a different order are not equal.
            return 
                (
                    this.DocumentID == other.DocumentID ||
                    this.DocumentID != null &&
                    other.DocumentID != null &&
                    this.DocumentID.SequenceEqual(other.DocumentID)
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
                
                // The hash is built from the IDs in order, matching Equals. Equal instances holding
                // distinct lists hash the same.
                if (this.DocumentID != null)
                    foreach (var id in this.DocumentID)
                        hash = hash * 59 + (id == null ? 0 : id.GetHashCode());
                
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
            // Always succeeds; the IDs themselves are never checked.
            yield break;
        }
    }
}
