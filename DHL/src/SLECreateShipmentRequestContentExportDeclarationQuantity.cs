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
    /// SLECreateShipmentRequestContentExportDeclarationQuantity
    /// </summary>
    [DataContract]
    public class SLECreateShipmentRequestContentExportDeclarationQuantity
    {
        /// <summary>
        /// Defines UnitOfMeasurement
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum UnitOfMeasurementEnum
        {
            /// <summary>
            /// Enum BOX for value: BOX
            /// </summary>
            [EnumMember(Value = "BOX")]
            BOX = 1,

            /// <summary>
            /// Enum _2GM for value: 2GM
            /// </summary>
            [EnumMember(Value = "2GM")]
            _2GM = 2,

            /// <summary>
            /// Enum _2M for value: 2M
            /// </summary>
            [EnumMember(Value = "2M")]
            _2M = 3,

            /// <summary>
            /// Enum _2M3 for value: 2M3
            /// </summary>
            [EnumMember(Value = "2M3")]
            _2M3 = 4,

            /// <summary>
            /// Enum _3M3 for value: 3M3
            /// </summary>
            [EnumMember(Value = "3M3")]
            _3M3 = 5,

            /// <summary>
            /// Enum M3 for value: M3
            /// </summary>
            [EnumMember(Value = "M3")]
            M3 = 6,

            /// <summary>
            /// Enum DPR for value: DPR
            /// </summary>
            [EnumMember(Value = "DPR")]
            DPR = 7,

            /// <summary>
            /// Enum DOZ for value: DOZ
            /// </summary>
            [EnumMember(Value = "DOZ")]
            DOZ = 8,

            /// <summary>
            /// Enum _2NO for value: 2NO
            /// </summary>
            [EnumMember(Value = "2NO")]
            _2NO = 9,

            /// <summary>
            /// Enum PCS for value: PCS
            /// </summary>
            [EnumMember(Value = "PCS")]
            PCS = 10,

            /// <summary>
            /// Enum GM for value: GM
            /// </summary>
            [EnumMember(Value = "GM")]
            GM = 11,

            /// <summary>
            /// Enum GRS for value: GRS
            /// </summary>
            [EnumMember(Value = "GRS")]
            GRS = 12,

            /// <summary>
            /// Enum KG for value: KG
            /// </summary>
            [EnumMember(Value = "KG")]
            KG = 13,

            /// <summary>
            /// Enum L for value: L
            /// </summary>
            [EnumMember(Value = "L")]
            L = 14,

            /// <summary>
            /// Enum M for value: M
            /// </summary>
            [EnumMember(Value = "M")]
            M = 15,

            /// <summary>
            /// Enum _3GM for value: 3GM
            /// </summary>
            [EnumMember(Value = "3GM")]
            _3GM = 16,

            /// <summary>
            /// Enum _3L for value: 3L
            /// </summary>
            [EnumMember(Value = "3L")]
            _3L = 17,

            /// <summary>
            /// Enum X for value: X
            /// </summary>
            [EnumMember(Value = "X")]
            X = 18,

            /// <summary>
            /// Enum NO for value: NO
            /// </summary>
            [EnumMember(Value = "NO")]
            NO = 19,

            /// <summary>
            /// Enum _2KG for value: 2KG
            /// </summary>
            [EnumMember(Value = "2KG")]
            _2KG = 20,

            /// <summary>
            /// Enum PRS for value: PRS
            /// </summary>
            [EnumMember(Value = "PRS")]
            PRS = 21,

            /// <summary>
            /// Enum _2L for value: 2L
            /// </summary>
            [EnumMember(Value = "2L")]
            _2L = 22,

            /// <summary>
            /// Enum _3KG for value: 3KG
            /// </summary>
            [EnumMember(Value = "3KG")]
            _3KG = 23,

            /// <summary>
            /// Enum CM2 for value: CM2
            /// </summary>
            [EnumMember(Value = "CM2")]
            CM2 = 24,

            /// <summary>
            /// Enum _2M2 for value: 2M2
            /// </summary>
            [EnumMember(Value = "2M2")]
            _2M2 = 25,

            /// <summary>
            /// Enum _3M2 for value: 3M2
            /// </summary>
            [EnumMember(Value = "3M2")]
            _3M2 = 26,

            /// <summary>
            /// Enum M2 for value: M2
            /// </summary>
            [EnumMember(Value = "M2")]
            M2 = 27,

            /// <summary>
            /// Enum _4M2 for value: 4M2
            /// </summary>
            [EnumMember(Value = "4M2")]
            _4M2 = 28,

            /// <summary>
            /// Enum _3M for value: 3M
            /// </summary>
            [EnumMember(Value = "3M")]
            _3M = 29,

            /// <summary>
            /// Enum CM for value: CM
            /// </summary>
            [EnumMember(Value = "CM")]
            CM = 30,

            /// <summary>
            /// Enum CONE for value: CONE
            /// </summary>
            [EnumMember(Value = "CONE")]
            CONE = 31,

            /// <summary>
            /// Enum CT for value: CT
            /// </summary>
            [EnumMember(Value = "CT")]
            CT = 32,

            /// <summary>
            /// Enum EA for value: EA
            /// </summary>
            [EnumMember(Value = "EA")]
            EA = 33,

            /// <summary>
            /// Enum LBS for value: LBS
            /// </summary>
            [EnumMember(Value = "LBS")]
            LBS = 34,

            /// <summary>
            /// Enum RILL for value: RILL
            /// </summary>
            [EnumMember(Value = "RILL")]
            RILL = 35,

            /// <summary>
            /// Enum ROLL for value: ROLL
            /// </summary>
            [EnumMember(Value = "ROLL")]
            ROLL = 36,

            /// <summary>
            /// Enum SET for value: SET
            /// </summary>
            [EnumMember(Value = "SET")]
            SET = 37,

            /// <summary>
            /// Enum TU for value: TU
            /// </summary>
            [EnumMember(Value = "TU")]
            TU = 38,

            /// <summary>
            /// Enum YDS for value: YDS
            /// </summary>
            [EnumMember(Value = "YDS")]
            YDS = 39
        }

        /// <summary>
        /// Gets or Sets UnitOfMeasurement
        /// </summary>
        [DataMember(Name="unitOfMeasurement", EmitDefaultValue=false)]
        public UnitOfMeasurementEnum UnitOfMeasurement { get; set; }

        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [DataMember(Name="value", EmitDefaultValue=false)]
        public int? Value { get; set; }
    }
}
