using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace IO.Swagger.Model
{
    /// <summary>
    /// SLECreateShipmentRequestContentExportDeclarationLineItems
    /// </summary>
    [DataContract]
    public class SLECreateShipmentRequestContentExportDeclarationLineItems
    {
        /// <summary>
        /// Defines ExportReasonType
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum ExportReasonTypeEnum
        {
            /// <summary>
            /// Enum Permanent for value: permanent
            /// </summary>
            [EnumMember(Value = "permanent")]
            Permanent = 1,

            /// <summary>
            /// Enum Temporary for value: temporary
            /// </summary>
            [EnumMember(Value = "temporary")]
            Temporary = 2,

            /// <summary>
            /// Enum Return for value: return
            /// </summary>
            [EnumMember(Value = "return")]
            Return = 3,

            /// <summary>
            /// Enum Usedexhibitiongoodstoorigin for value: used_exhibition_goods_to_origin
            /// </summary>
            [EnumMember(Value = "used_exhibition_goods_to_origin")]
            Usedexhibitiongoodstoorigin = 4,

            /// <summary>
            /// Enum Intercompanyuse for value: intercompany_use
            /// </summary>
            [EnumMember(Value = "intercompany_use")]
            Intercompanyuse = 5,

            /// <summary>
            /// Enum Commercialpurposeorsale for value: commercial_purpose_or_sale
            /// </summary>
            [EnumMember(Value = "commercial_purpose_or_sale")]
            Commercialpurposeorsale = 6,

            /// <summary>
            /// Enum Personalbelongingsorpersonaluse for value: personal_belongings_or_personal_use
            /// </summary>
            [EnumMember(Value = "personal_belongings_or_personal_use")]
            Personalbelongingsorpersonaluse = 7,

            /// <summary>
            /// Enum Sample for value: sample
            /// </summary>
            [EnumMember(Value = "sample")]
            Sample = 8,

            /// <summary>
            /// Enum Gift for value: gift
            /// </summary>
            [EnumMember(Value = "gift")]
            Gift = 9,

            /// <summary>
            /// Enum Returntoorigin for value: return_to_origin
            /// </summary>
            [EnumMember(Value = "return_to_origin")]
            Returntoorigin = 10,

            /// <summary>
            /// Enum Warrantyreplacement for value: warranty_replacement
            /// </summary>
            [EnumMember(Value = "warranty_replacement")]
            Warrantyreplacement = 11,

            /// <summary>
            /// Enum Diplomaticgoods for value: diplomatic_goods
            /// </summary>
            [EnumMember(Value = "diplomatic_goods")]
            Diplomaticgoods = 12,

            /// <summary>
            /// Enum Defencematerial for value: defence_material
            /// </summary>
            [EnumMember(Value = "defence_material")]
            Defencematerial = 13
        }

        /// <summary>
        /// Gets or Sets ExportReasonType
        /// </summary>
        [DataMember(Name="exportReasonType", EmitDefaultValue=false)]
        public ExportReasonTypeEnum? ExportReasonType { get; set; }

        /// <summary>
        /// Gets or Sets Number
        /// </summary>
        [DataMember(Name="number", EmitDefaultValue=false)]
        public int? Number { get; set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [DataMember(Name="description", EmitDefaultValue=false)]
        public string Description { get; set; }

        /// <summary>
        /// Gets or Sets Price
        /// </summary>
        [DataMember(Name="price", EmitDefaultValue=false)]
        public decimal? Price { get; set; }

        /// <summary>
        /// Gets or Sets Quantity
        /// </summary>
        [DataMember(Name="quantity", EmitDefaultValue=false)]
        public SLECreateShipmentRequestContentExportDeclarationQuantity Quantity { get; set; }

        /// <summary>
        /// Gets or Sets CommodityCodes
        /// </summary>
        [DataMember(Name="commodityCodes", EmitDefaultValue=false)]
        public List<SLECreateShipmentRequestContentExportDeclarationCommodityCodes> CommodityCodes { get; set; }

        /// <summary>
        /// Gets or Sets ManufacturerCountry
        /// </summary>
        [DataMember(Name="manufacturerCountry", EmitDefaultValue=false)]
        public string ManufacturerCountry { get; set; }

        /// <summary>
        /// Gets or Sets Weight
        /// </summary>
        [DataMember(Name="weight", EmitDefaultValue=false)]
        public SLECreateShipmentRequestContentExportDeclarationWeight Weight { get; set; }
    }
}
