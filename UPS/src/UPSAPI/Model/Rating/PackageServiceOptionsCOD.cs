using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UPSAPI.Model.Rating
{
    /// <summary>
    /// PackageServiceOptionsCOD
    /// </summary>
    [DataContract]
    public class PackageServiceOptionsCOD
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageServiceOptionsCOD" /> class.
        /// </summary>
        /// <param name="cODFundsCode">cODFundsCode.</param>
        /// <param name="cODAmount">cODAmount.</param>
        public PackageServiceOptionsCOD(string cODFundsCode = null, CODCODAmount cODAmount = null)
        {
            this.CODFundsCode = cODFundsCode;
            this.CODAmount = cODAmount;
        }

        /// <summary>
        /// Gets or Sets CODFundsCode
        /// </summary>
        [DataMember(Name="CODFundsCode", EmitDefaultValue=false)]
        public string CODFundsCode { get; set; }

        /// <summary>
        /// Gets or Sets CODAmount
        /// </summary>
        [DataMember(Name="CODAmount", EmitDefaultValue=false)]
        public CODCODAmount CODAmount { get; set; }
    }
}
