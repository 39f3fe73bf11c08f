using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;

namespace UPSAPI.Model.Shipment
{ 
    /// <summary>
    /// Optional for the character string \&quot;YES\&quot;. Indicate that the shipment is to be delivered on Saturday. See  for additional information and exceptions.
    /// </summary>
    [DataContract]
    public class ShipmentShipmentServiceOptions : IEquatable<ShipmentShipmentServiceOptions>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentShipmentServiceOptions" /> class.
        /// </summary>
        /// <param name="saturdayDeliveryIndicator">Optional for the character string \\&amp;quot;YES\\&amp;quot;. Indicate that the shipment is to be delivered on Saturday. See  for additional information and exceptions..</param>
        /// <param name="saturdayPickupIndicator">Optional for the character string \&quot;YES\&quot;. Indicate the shipment is to be picked up on Saturday. See  for additional information..</param>
        /// <param name="cOD">cOD.</param>
        /// <param name="accessPointCOD">accessPointCOD.</param>
        /// <param name="deliverToAddresseeOnlyIndicator">Optional for the character string \&quot;YES\&quot;. UPS OnCall Air users must receive the appropriate training before using the Deliver To Addressee feature. An AH request cannot be processed if the shipment terms are based on shipper or third party billing..</param>
        /// <param name="directDeliveryOnlyIndicator">Optional for the character string \&quot;YES\&quot;..</param>
        /// <param name="notification">Used when shipping data is to be entered to UPS for the selected notification events. Up to three notifications can be sent..</param>
        /// <param name="labelDelivery">labelDelivery.</param>
        /// <param name="internationalForms">internationalForms.</param>
        /// <param name="deliveryConfirmation">deliveryConfirmation.</param>
        /// <param name="returnOfDocumentIndicator">Optional for the character string \&quot;YES\&quot;. Indicator that identifies shipment as containing only documents of no commercial value. For international shipments with ShipTo addresses of Canada, a value of 2 must be provided. .</param>
        /// <param name="importControlIndicator">Used when a shipper wishes to exercise additional control for an international import (UPS Standard) to Canada or Puerto Rico. This indicator will be used by UPS to determine whether or not the shipper pays for a shipment delivered to an unauthorized recipient. If &#39;receiver&#39; is sent in this tag, the UPS will reject the shipment if the receiver is not an authorized C.H.A., i.e. the receiver must pay..</param>
        /// <param name="labelMethod">labelMethod.</param>
        /// <param name="commercialInvoiceRemovalIndicator">Optional for the character string &#39;YES&#39;. This element is used for Paperless Invoice International Inbound shipment. The third-party invoice is distributed in an easily accessible electronic format. (i.e. Documents are not part of the forms associated to the package. Documents are not accompanying the shipment.) Any shipment with Paperless Invoice as the only option does not need to include documents.&lt;br&gt;This feature must be set up by a UPS Account Executive..</param>
        /// <param name="uPScarbonneutralIndicator">Optional for the character string &#39;YES&#39;. This feature also requires Electronic Shipment data, or the shipment will be rejected..</param>
        /// <param name="preAlertNotification">Optional. Used when shipping data is entered to UPS to power three pre-alert notification events. These notifications are sent to the ShipTo address two days prior to actual delivery for another shipment. If both the Electronic Shipping and Invoice data is sent to UPS the shipment will be shipped via UPS  Paperless Invoice () and the UPSCarbonNeutral customs document will be sent..</param>
        /// <param name="exchangeForwardIndicator">Required for the character string \&quot;YES\&quot;. To activate the Saturday Pickup element of the shipment. Shipment must use UPS Next day services and reference number with prefix \\&amp;quot;AET\\&amp;quot;..</param>
        /// <param name="holdForPickupIndicator">Customer is picking up the shipment at a UPS location. Value will always be \&quot;true\\\&quot;. A new rate will be automatically provided in shipping by UPS..</param>
        /// <param name="dropoffAtUPSFacilityIndicator">Optional for the character string \&quot;YES\&quot;. Note: By default the \\&amp;quot;Rate/Time in Transit\\&amp;quot; portion of PickUp or Track will displayed so UPS personnel can view the time and cost of shipping with applicable rates. The service rates presented may be administratively influenced by adjustments made by the UPS Account Executive, and will not accurately represent the negotiated rates or surcharges..</param>
        /// <param name="liftGateForPickUpIndicator">Optional for the character string \&quot;YES\&quot;. Service upgrade meant to request UPS driver to make pickup with a non-powered piece of equipment attached to a UPS truck for hoisting packages to truck. This is normally used when the origin count is under five packages..</param>
        /// <param name="liftGateForDeliveryIndicator">Optional for the character string \&quot;YES\&quot;. Service upgrade meant to request UPS driver to make delivery with a non-powered piece of equipment attached to a UPS truck for hoisting packages to truck. This is normally used when there are under five packages for receipt..</param>
        /// <param name="sDLShipmentIndicator">Optional for the character string \&quot;YES\&quot;. Customer is specifying their shipment needs to be shipped via SDL. If an SDL shipment is passed within the API a hold has to be placed on the package, and the package must incorporate the correct Pickup Method, as well as Bill Receiver..</param>
        /// <param name="ePRAReleaseCode">Optional for the character string \&quot;YES\&quot;. The customer is specifying that this shipment is an Export Process Request and the package contains technology or data described on the In-Bond Shipment is prohibited by United States Export Administration Regulations except under License .</param>
        /// <param name="restrictedArticles">restrictedArticles.</param>
        /// <param name="insideDelivery">Optional for the character string \&quot;YES\&quot;..</param>
        /// <param name="itemDisposal">Optional for the character string \&quot;shipperDesignated\&quot;. This element instructs UPS how to dispose of a shipment in the event that it is not receivable by the consignee within the allotted period of time . Currently, this field is only applicable to shipments and is not supported by UPS Standard..</param>
        public ShipmentShipmentServiceOptions(string saturdayDeliveryIndicator = default(string), string saturdayPickupIndicator = default(string), ShipmentServiceOptionsCOD cOD = default(ShipmentServiceOptionsCOD), ShipmentServiceOptionsAccessPointCOD accessPointCOD = default(ShipmentServiceOptionsAccessPointCOD), string deliverToAddresseeOnlyIndicator = default(string), string directDeliveryOnlyIndicator = default(string), List<ShipmentServiceOptionsNotification> notification = default(List<ShipmentServiceOptionsNotification>), ShipmentServiceOptionsLabelDelivery labelDelivery = default(ShipmentServiceOptionsLabelDelivery), ShipmentServiceOptionsInternationalForms internationalForms = default(ShipmentServiceOptionsInternationalForms), ShipmentServiceOptionsDeliveryConfirmation deliveryConfirmation = default(ShipmentServiceOptionsDeliveryConfirmation), string returnOfDocumentIndicator = default(string), string importControlIndicator = default(string), ShipmentServiceOptionsLabelMethod labelMethod = default(ShipmentServiceOptionsLabelMethod), string commercialInvoiceRemovalIndicator = default(string), string uPScarbonneutralIndicator = default(string), List<ShipmentServiceOptionsPreAlertNotification> preAlertNotification = default(List<ShipmentServiceOptionsPreAlertNotification>), string exchangeForwardIndicator = default(string), string holdForPickupIndicator = default(string), string dropoffAtUPSFacilityIndicator = default(string), string liftGateForPickUpIndicator = default(string), string liftGateForDeliveryIndicator = default(string), string sDLShipmentIndicator = default(string), string ePRAReleaseCode = default(string), ShipmentServiceOptionsRestrictedArticles restrictedArticles = default(ShipmentServiceOptionsRestrictedArticles), string insideDelivery = default(string), string itemDisposal = default(string))
        {
            // Every argument is stored as given, with no null check or copy. Any argument left out
            // stays null and is then omitted when serialized.
            this.SaturdayDeliveryIndicator = saturdayDeliveryIndicator;
            this.SaturdayPickupIndicator = saturdayPickupIndicator;
            this.COD = cOD;
            this.AccessPointCOD = accessPointCOD;
            this.DeliverToAddresseeOnlyIndicator = deliverToAddresseeOnlyIndicator;
            this.DirectDeliveryOnlyIndicator = directDeliveryOnlyIndicator;
            // The caller's list instance is stored by reference. Later changes made through either
            // reference are seen by the other and alter equality results.
            this.Notification = notification;
            this.LabelDelivery = labelDelivery;
            this.InternationalForms = internationalForms;
            this.DeliveryConfirmation = deliveryConfirmation;
            this.ReturnOfDocumentIndicator = returnOfDocumentIndicator;
            this.ImportControlIndicator = importControlIndicator;
            this.LabelMethod = labelMethod;
            this.CommercialInvoiceRemovalIndicator = commercialInvoiceRemovalIndicator;
            this.UPScarbonneutralIndicator = uPScarbonneutralIndicator;
            // Stored by reference like Notification, so changes to the caller's list show up here.
            this.PreAlertNotification = preAlertNotification;
            this.ExchangeForwardIndicator = exchangeForwardIndicator;
            this.HoldForPickupIndicator = holdForPickupIndicator;
            this.DropoffAtUPSFacilityIndicator = dropoffAtUPSFacilityIndicator;
            this.LiftGateForPickUpIndicator = liftGateForPickUpIndicator;
            this.LiftGateForDeliveryIndicator = liftGateForDeliveryIndicator;
            this.SDLShipmentIndicator = sDLShipmentIndicator;
            this.EPRAReleaseCode = ePRAReleaseCode;
            this.RestrictedArticles = restrictedArticles;
            this.InsideDelivery = insideDelivery;
            this.ItemDisposal = itemDisposal;
        }
        
        /// <summary>
        /// Optional for the character string \&quot;YES\&quot;. Indicate that the shipment is to be delivered on Saturday. See  for additional information and exceptions.
        /// </summary>
        /// <value>Optional for the character string \&quot;YES\&quot;. Indicate that the shipment is to be delivered on Saturday. See  for additional information and exceptions.</value>
        [DataMember(Name="SaturdayDeliveryIndicator", EmitDefaultValue=false)]
        public string SaturdayDeliveryIndicator { get; set; }

        /// <summary>
        /// Toggles whether the SaturdayDeliveryIndicator element is sent. Because of
        /// EmitDefaultValue=false, a null property is left out of the serialized output and any
        /// non-null string, even an empty one, is written. Passing true sets a non-null value so
        /// the element appears; passing false sets null so it is omitted. The parameter is named
        /// SaturdayPickup but only affects SaturdayDeliveryIndicator.
        /// </summary>
        public void SetSaturdayDelivery(bool SaturdayPickup = true)
        {
            // The element's presence, not its text, is what this method controls. Assigning null
            // rather than an empty string is what removes the element from the serialized output.
            if (SaturdayPickup) SaturdayDeliveryIndicator = ""; else SaturdayDeliveryIndicator = null;
        }

        /// <summary>
        /// Optional for the character string \&quot;YES\&quot;. Indicate the shipment is to be picked up on Saturday. See  for additional information.
        /// </summary>
        /// <value>Optional for the character string \&quot;YES\&quot;. Indicate the shipment is to be picked up on Saturday. See  for additional information.</value>
        [DataMember(Name="SaturdayPickupIndicator", EmitDefaultValue=false)]
        public string SaturdayPickupIndicator { get; set; }

        /// <summary>
        /// Same presence toggle as SetSaturdayDelivery, applied to SaturdayPickupIndicator. True
        /// writes an element with empty content, and false sets null so the element is left out.
        /// </summary>
        public void SetSaturdayPickup(bool SaturdayPickup = true)
        {
            // Null and a non-null string serialize differently: the first drops the element and
            // the second always emits it.
            if (SaturdayPickup) SaturdayPickupIndicator = ""; else SaturdayPickupIndicator = null;
        }

        /// <summary>
        /// Gets or Sets COD
        /// </summary>
        [DataMember(Name="COD", EmitDefaultValue=false)]
        public ShipmentServiceOptionsCOD COD { get; set; }

        /// <summary>
        /// Gets or Sets AccessPointCOD
        /// </summary>
        [DataMember(Name="AccessPointCOD", EmitDefaultValue=false)]
        public ShipmentServiceOptionsAccessPointCOD AccessPointCOD { get; set; }

        /// <summary>
        /// Optional for the character string \&quot;YES\&quot;. UPS OnCall Air users must receive the appropriate training before using the Deliver To Addressee feature. An AH request cannot be processed if the shipment terms are based on shipper or third party billing.
        /// </summary>
        /// <value>Optional for the character string \&quot;YES\&quot;. UPS OnCall Air users must receive the appropriate training before using the Deliver To Addressee feature. An AH request cannot be processed if the shipment terms are based on shipper or third party billing.</value>
        [DataMember(Name="DeliverToAddresseeOnlyIndicator", EmitDefaultValue=false)]
        public string DeliverToAddresseeOnlyIndicator { get; set; }

        /// <summary>
        /// Optional for the character string \&quot;YES\&quot;.
        /// </summary>
        /// <value>Optional for the character string \&quot;YES\&quot;.</value>
        [DataMember(Name="DirectDeliveryOnlyIndicator", EmitDefaultValue=false)]
        public string DirectDeliveryOnlyIndicator { get; set; }

        /// <summary>
        /// Used when shipping data is to be entered to UPS for the selected notification events. Up to three notifications can be sent.
        /// </summary>
        /// <value>Used when shipping data is to be entered to UPS for the selected notification events. Up to three notifications can be sent.</value>
        [DataMember(Name="Notification", EmitDefaultValue=false)]
        public List<ShipmentServiceOptionsNotification> Notification { get; set; }

        /// <summary>
        /// Gets or Sets LabelDelivery
        /// </summary>
        [DataMember(Name="LabelDelivery", EmitDefaultValue=false)]
        public ShipmentServiceOptionsLabelDelivery LabelDelivery { get; set; }

        /// <summary>
        /// Gets or Sets InternationalForms
        /// </summary>
        [DataMember(Name="InternationalForms", EmitDefaultValue=false)]
        public ShipmentServiceOptionsInternationalForms InternationalForms { get; set; }

        /// <summary>
        /// Gets or Sets DeliveryConfirmation
        /// </summary>
        [DataMember(Name="DeliveryConfirmation", EmitDefaultValue=false)]
        public ShipmentServiceOptionsDeliveryConfirmation DeliveryConfirmation { get; set; }

        /// <summary>
        /// Optional for the character string \&quot;YES\&quot;. Indicator that identifies shipment as containing only documents of no commercial value. For international shipments with ShipTo addresses of Canada, a value of 2 must be provided. 
        /// </summary>
        /// <value>Optional for the character string \&quot;YES\&quot;. Indicator that identifies shipment as containing only documents of no commercial value. For international shipments with ShipTo addresses of Canada, a value of 2 must be provided. </value>
        [DataMember(Name="ReturnOfDocumentIndicator", EmitDefaultValue=false)]
        public string ReturnOfDocumentIndicator { get; set; }

        /// <summary>
        /// Used when a shipper wishes to exercise additional control for an international import (UPS Standard) to Canada or Puerto Rico. This indicator will be used by UPS to determine whether or not the shipper pays for a shipment delivered to an unauthorized recipient. If &#39;receiver&#39; is sent in this tag, the UPS will reject the shipment if the receiver is not an authorized C.H.A., i.e. the receiver must pay.
        /// </summary>
        /// <value>Used when a shipper wishes to exercise additional control for an international import (UPS Standard) to Canada or Puerto Rico. This indicator will be used by UPS to determine whether or not the shipper pays for a shipment delivered to an unauthorized recipient. If &#39;receiver&#39; is sent in this tag, the UPS will reject the shipment if the receiver is not an authorized C.H.A., i.e. the receiver must pay.</value>
        [DataMember(Name="ImportControlIndicator", EmitDefaultValue=false)]
        public string ImportControlIndicator { get; set; }

        /// <summary>
        /// Gets or Sets LabelMethod
        /// </summary>
        [DataMember(Name="LabelMethod", EmitDefaultValue=false)]
        public ShipmentServiceOptionsLabelMethod LabelMethod { get; set; }

        /// <summary>
        /// Optional for the character string &#39;YES&#39;. This element is used for Paperless Invoice International Inbound shipment. The third-party invoice is distributed in an easily accessible electronic format. (i.e. Documents are not part of the forms associated to the package. Documents are not accompanying the shipment.) Any shipment with Paperless Invoice as the only option does not need to include documents.&lt;br&gt;This feature must be set up by a UPS Account Executive.
        /// </summary>
        /// <value>Optional for the character string &#39;YES&#39;. This element is used for Paperless Invoice International Inbound shipment. The third-party invoice is distributed in an easily accessible electronic format. (i.e. Documents are not part of the forms associated to the package. Documents are not accompanying the shipment.) Any shipment with Paperless Invoice as the only option does not need to include documents.&lt;br&gt;This feature must be set up by a UPS Account Executive.</value>
        [DataMember(Name="CommercialInvoiceRemovalIndicator", EmitDefaultValue=false)]
        public string CommercialInvoiceRemovalIndicator { get; set; }

        /// <summary>
        /// Optional for the character string &#39;YES&#39;. This feature also requires Electronic Shipment data, or the shipment will be rejected.
        /// </summary>
        /// <value>Optional for the character string &#39;YES&#39;. This feature also requires Electronic Shipment data, or the shipment will be rejected.</value>
        [DataMember(Name="UPScarbonneutralIndicator", EmitDefaultValue=false)]
        public string UPScarbonneutralIndicator { get; set; }

        /// <summary>
        /// Optional. Used when shipping data is entered to UPS to power three pre-alert notification events. These notifications are sent to the ShipTo address two days prior to actual delivery for another shipment. If both the Electronic Shipping and Invoice data is sent to UPS the shipment will be shipped via UPS  Paperless Invoice () and the UPSCarbonNeutral customs document will be sent.
        /// </summary>
        /// <value>Optional. Used when shipping data is entered to UPS to power three pre-alert notification events. These notifications are sent to the ShipTo address two days prior to actual delivery for another shipment. If both the Electronic Shipping and Invoice data is sent to UPS the shipment will be shipped via UPS  Paperless Invoice () and the UPSCarbonNeutral customs document will be sent.</value>
        [DataMember(Name="PreAlertNotification", EmitDefaultValue=false)]
        public List<ShipmentServiceOptionsPreAlertNotification> PreAlertNotification { get; set; }

        /// <summary>
        /// Required for the character string \&quot;YES\&quot;. To activate the Saturday Pickup element of the shipment. Shipment must use UPS Next day services and reference number with prefix \\&amp;quot;AET\\&amp;quot;.
        /// </summary>
        /// <value>Required for the character string \&quot;YES\&quot;. To activate the Saturday Pickup element of the shipment. Shipment must use UPS Next day services and reference number with prefix \\&amp;quot;AET\\&amp;quot;.</value>
        [DataMember(Name="ExchangeForwardIndicator", EmitDefaultValue=false)]
        public string ExchangeForwardIndicator { get; set; }

        /// <summary>
        /// Customer is picking up the shipment at a UPS location. Value will always be \&quot;true\\\&quot;. A new rate will be automatically provided in shipping by UPS.
        /// </summary>
        /// <value>Customer is picking up the shipment at a UPS location. Value will always be \&quot;true\\\&quot;. A new rate will be automatically provided in shipping by UPS.</value>
        [DataMember(Name="HoldForPickupIndicator", EmitDefaultValue=false)]
        public string HoldForPickupIndicator { get; set; }

        /// <summary>
        /// Optional for the character string \&quot;YES\&quot;. Note: By default the \\&amp;quot;Rate/Time in Transit\\&amp;quot; portion of PickUp or Track will displayed so UPS personnel can view the time and cost of shipping with applicable rates. The service rates presented may be administratively influenced by adjustments made by the UPS Account Executive, and will not accurately represent the negotiated rates or surcharges.
        /// </summary>
        /// <value>Optional for the character string \&quot;YES\&quot;. Note: By default the \\&amp;quot;Rate/Time in Transit\\&amp;quot; portion of PickUp or Track will displayed so UPS personnel can view the time and cost of shipping with applicable rates. The service rates presented may be administratively influenced by adjustments made by the UPS Account Executive, and will not accurately represent the negotiated rates or surcharges.</value>
        [DataMember(Name="DropoffAtUPSFacilityIndicator", EmitDefaultValue=false)]
        public string DropoffAtUPSFacilityIndicator { get; set; }

        /// <summary>
        /// Optional for the character string \&quot;YES\&quot;. Service upgrade meant to request UPS driver to make pickup with a non-powered piece of equipment attached to a UPS truck for hoisting packages to truck. This is normally used when the origin count is under five packages.
        /// </summary>
        /// <value>Optional for the character string \&quot;YES\&quot;. Service upgrade meant to request UPS driver to make pickup with a non-powered piece of equipment attached to a UPS truck for hoisting packages to truck. This is normally used when the origin count is under five packages.</value>
        [DataMember(Name="LiftGateForPickUpIndicator", EmitDefaultValue=false)]
        public string LiftGateForPickUpIndicator { get; set; }

        /// <summary>
        /// Optional for the character string \&quot;YES\&quot;. Service upgrade meant to request UPS driver to make delivery with a non-powered piece of equipment attached to a UPS truck for hoisting packages to truck. This is normally used when there are under five packages for receipt.
        /// </summary>
        /// <value>Optional for the character string \&quot;YES\&quot;. Service upgrade meant to request UPS driver to make delivery with a non-powered piece of equipment attached to a UPS truck for hoisting packages to truck. This is normally used when there are under five packages for receipt.</value>
        [DataMember(Name="LiftGateForDeliveryIndicator", EmitDefaultValue=false)]
        public string LiftGateForDeliveryIndicator { get; set; }

        /// <summary>
        /// Optional for the character string \&quot;YES\&quot;. Customer is specifying their shipment needs to be shipped via SDL. If an SDL shipment is passed within the API a hold has to be placed on the package, and the package must incorporate the correct Pickup Method, as well as Bill Receiver.
        /// </summary>
        /// <value>Optional for the character string \&quot;YES\&quot;. Customer is specifying their shipment needs to be shipped via SDL. If an SDL shipment is passed within the API a hold has to be placed on the package, and the package must incorporate the correct Pickup Method, as well as Bill Receiver.</value>
        [DataMember(Name="SDLShipmentIndicator", EmitDefaultValue=false)]
        public string SDLShipmentIndicator { get; set; }

        /// <summary>
        /// Optional for the character string \&quot;YES\&quot;. The customer is specifying that this shipment is an Export Process Request and the package contains technology or data described on the In-Bond Shipment is prohibited by United States Export Administration Regulations except under License 
        /// </summary>
        /// <value>Optional for the character string \&quot;YES\&quot;. The customer is specifying that this shipment is an Export Process Request and the package contains technology or data described on the In-Bond Shipment is prohibited by United States Export Administration Regulations except under License </value>
        [DataMember(Name="EPRAReleaseCode", EmitDefaultValue=false)]
        public string EPRAReleaseCode { get; set; }

        /// <summary>
        /// Gets or Sets RestrictedArticles
        /// </summary>
        [DataMember(Name="RestrictedArticles", EmitDefaultValue=false)]
        public ShipmentServiceOptionsRestrictedArticles RestrictedArticles { get; set; }

        /// <summary>
        /// Optional for the character string \&quot;YES\&quot;.
        /// </summary>
        /// <value>Optional for the character string \&quot;YES\&quot;.</value>
        [DataMember(Name="InsideDelivery", EmitDefaultValue=false)]
        public string InsideDelivery { get; set; }

        /// <summary>
        /// Optional for the character string \&quot;shipperDesignated\&quot;. This element instructs UPS how to dispose of a shipment in the event that it is not receivable by the consignee within the allotted period of time . Currently, this field is only applicable to shipments and is not supported by UPS Standard.
        /// </summary>
        /// <value>Optional for the character string \&quot;shipperDesignated\&quot;. This element instructs UPS how to dispose of a shipment in the event that it is not receivable by the consignee within the allotted period of time . Currently, this field is only applicable to shipments and is not supported by UPS Standard.</value>
        [DataMember(Name="ItemDisposal", EmitDefaultValue=false)]
        public string ItemDisposal { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Lists and nested objects are appended through their own ToString. A List prints its
            // type name rather than its items, and null members print as an empty value after the
            // label.
            var sb = new StringBuilder();
            sb.Append("class ShipmentShipmentServiceOptions {\n");
            sb.Append("  SaturdayDeliveryIndicator: ").Append(SaturdayDeliveryIndicator).Append("\n");
            sb.Append("  SaturdayPickupIndicator: ").Append(SaturdayPickupIndicator).Append("\n");
            sb.Append("  COD: ").Append(COD).Append("\n");
            sb.Append("  AccessPointCOD: ").Append(AccessPointCOD).Append("\n");
            sb.Append("  DeliverToAddresseeOnlyIndicator: ").Append(DeliverToAddresseeOnlyIndicator).Append("\n");
            sb.Append("  DirectDeliveryOnlyIndicator: ").Append(DirectDeliveryOnlyIndicator).Append("\n");
            sb.Append("  Notification: ").Append(Notification).Append("\n");
            sb.Append("  LabelDelivery: ").Append(LabelDelivery).Append("\n");
            sb.Append("  InternationalForms: ").Append(InternationalForms).Append("\n");
            sb.Append("  DeliveryConfirmation: ").Append(DeliveryConfirmation).Append("\n");
            sb.Append("  ReturnOfDocumentIndicator: ").Append(ReturnOfDocumentIndicator).Append("\n");
            sb.Append("  ImportControlIndicator: ").Append(ImportControlIndicator).Append("\n");
            sb.Append("  LabelMethod: ").Append(LabelMethod).Append("\n");
            sb.Append("  CommercialInvoiceRemovalIndicator: ").Append(CommercialInvoiceRemovalIndicator).Append("\n");
            sb.Append("  UPScarbonneutralIndicator: ").Append(UPScarbonneutralIndicator).Append("\n");
            sb.Append("  PreAlertNotification: ").Append(PreAlertNotification).Append("\n");
            sb.Append("  ExchangeForwardIndicator: ").Append(ExchangeForwardIndicator).Append("\n");
            sb.Append("  HoldForPickupIndicator: ").Append(HoldForPickupIndicator).Append("\n");
            sb.Append("  DropoffAtUPSFacilityIndicator: ").Append(DropoffAtUPSFacilityIndicator).Append("\n");
            sb.Append("  LiftGateForPickUpIndicator: ").Append(LiftGateForPickUpIndicator).Append("\n");
            sb.Append("  LiftGateForDeliveryIndicator: ").Append(LiftGateForDeliveryIndicator).Append("\n");
            sb.Append("  SDLShipmentIndicator: ").Append(SDLShipmentIndicator).Append("\n");
            sb.Append("  EPRAReleaseCode: ").Append(EPRAReleaseCode).Append("\n");
            sb.Append("  RestrictedArticles: ").Append(RestrictedArticles).Append("\n");
            sb.Append("  InsideDelivery: ").Append(InsideDelivery).Append("\n");
            sb.Append("  ItemDisposal: ").Append(ItemDisposal).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Uses Newtonsoft.Json, which honours the DataMember names here. Null members are
            // dropped through EmitDefaultValue=false, so a flag set to null never appears in the
            // JSON.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A null input, or any object that is not a ShipmentShipmentServiceOptions, makes the
            // cast yield null, which returns false.
            return this.Equals(input as ShipmentShipmentServiceOptions);
        }

        /// <summary>
        /// Returns true if ShipmentShipmentServiceOptions instances are equal
        /// </summary>
        /// <param name="input">Instance of ShipmentShipmentServiceOptions to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentShipmentServiceOptions input)
        {
            // Nothing is equal to null, even an instance whose members are all null.
            if (input == null)
                return false;

            // Each member matches when both sides are null, are the same reference, or compare
            // equal by value. Strings compare ordinally and case-sensitively, so "YES" and "yes"
            // differ.
            return 
                (
                    this.SaturdayDeliveryIndicator == input.SaturdayDeliveryIndicator ||
                    (this.SaturdayDeliveryIndicator != null &&
                    this.SaturdayDeliveryIndicator.Equals(input.SaturdayDeliveryIndicator))
                ) && 
                (
                    this.SaturdayPickupIndicator == input.SaturdayPickupIndicator ||
                    (this.SaturdayPickupIndicator != null &&
                    this.SaturdayPickupIndicator.Equals(input.SaturdayPickupIndicator))
                ) && 
                (
                    this.COD == input.COD ||
                    (this.COD != null &&
                    this.COD.Equals(input.COD))
                ) && 
                (
                    this.AccessPointCOD == input.AccessPointCOD ||
                    (this.AccessPointCOD != null &&
                    this.AccessPointCOD.Equals(input.AccessPointCOD))
                ) && 
                (
                    this.DeliverToAddresseeOnlyIndicator == input.DeliverToAddresseeOnlyIndicator ||
                    (this.DeliverToAddresseeOnlyIndicator != null &&
                    this.DeliverToAddresseeOnlyIndicator.Equals(input.DeliverToAddresseeOnlyIndicator))
                ) && 
                (
                    this.DirectDeliveryOnlyIndicator == input.DirectDeliveryOnlyIndicator ||
                    (this.DirectDeliveryOnlyIndicator != null &&
                    this.DirectDeliveryOnlyIndicator.Equals(input.DirectDeliveryOnlyIndicator))
                ) && 
                (
                    this.Notification == input.Notification ||
                    this.Notification != null &&
                    input.Notification != null &&
                    this.Notification.SequenceEqual(input.Notification)
                ) && 
                (
                    this.LabelDelivery == input.LabelDelivery ||
                    (this.LabelDelivery != null &&
                    this.LabelDelivery.Equals(input.LabelDelivery))
                ) && 
                (
                    this.InternationalForms == input.InternationalForms ||
                    (this.InternationalForms != null &&
                    this.InternationalForms.Equals(input.InternationalForms))
                ) && 
                (
                    this.DeliveryConfirmation == input.DeliveryConfirmation ||
                    (this.DeliveryConfirmation != null &&
                    this.DeliveryConfirmation.Equals(input.DeliveryConfirmation))
                ) && 
                (
                    this.ReturnOfDocumentIndicator == input.ReturnOfDocumentIndicator ||
                    (this.ReturnOfDocumentIndicator != null &&
                    this.ReturnOfDocumentIndicator.Equals(input.ReturnOfDocumentIndicator))
                ) && 
                (
                    this.ImportControlIndicator == input.ImportControlIndicator ||
                    (this.ImportControlIndicator != null &&
                    this.ImportControlIndicator.Equals(input.ImportControlIndicator))
                ) && 
                (
                    this.LabelMethod == input.LabelMethod ||
                    (this.LabelMethod != null &&
                    this.LabelMethod.Equals(input.LabelMethod))
                ) && 
                (
                    this.CommercialInvoiceRemovalIndicator == input.CommercialInvoiceRemovalIndicator ||
                    (this.CommercialInvoiceRemovalIndicator != null &&
                    this.CommercialInvoiceRemovalIndicator.Equals(input.CommercialInvoiceRemovalIndicator))
                ) && 
                (
                    this.UPScarbonneutralIndicator == input.UPScarbonneutralIndicator ||
                    (this.UPScarbonneutralIndicator != null &&
                    this.UPScarbonneutralIndicator.Equals(input.UPScarbonneutralIndicator))
                ) && 
                (
                    this.PreAlertNotification == input.PreAlertNotification ||
                    this.PreAlertNotification != null &&
                    input.PreAlertNotification != null &&
                    this.PreAlertNotification.SequenceEqual(input.PreAlertNotification)
                ) && 
                (
                    this.ExchangeForwardIndicator == input.ExchangeForwardIndicator ||
                    (this.ExchangeForwardIndicator != null &&
                    this.ExchangeForwardIndicator.Equals(input.ExchangeForwardIndicator))
                ) && 
                (
                    this.HoldForPickupIndicator == input.HoldForPickupIndicator ||
                    (this.HoldForPickupIndicator != null &&
                    this.HoldForPickupIndicator.Equals(input.HoldForPickupIndicator))
                ) && 
                (
                    this.DropoffAtUPSFacilityIndicator == input.DropoffAtUPSFacilityIndicator ||
                    (this.DropoffAtUPSFacilityIndicator != null &&
                    this.DropoffAtUPSFacilityIndicator.Equals(input.DropoffAtUPSFacilityIndicator))
                ) && 
                (
                    this.LiftGateForPickUpIndicator == input.LiftGateForPickUpIndicator ||
                    (this.LiftGateForPickUpIndicator != null &&
                    this.LiftGateForPickUpIndicator.Equals(input.LiftGateForPickUpIndicator))
                ) && 
                (
                    this.LiftGateForDeliveryIndicator == input.LiftGateForDeliveryIndicator ||
                    (this.LiftGateForDeliveryIndicator != null &&
                    this.LiftGateForDeliveryIndicator.Equals(input.LiftGateForDeliveryIndicator))
                ) && 
                (
                    this.SDLShipmentIndicator == input.SDLShipmentIndicator ||
                    (this.SDLShipmentIndicator != null &&
                    this.SDLShipmentIndicator.Equals(input.SDLShipmentIndicator))
                ) && 
                (
                    this.EPRAReleaseCode == input.EPRAReleaseCode ||
                    (this.EPRAReleaseCode != null &&
                    this.EPRAReleaseCode.Equals(input.EPRAReleaseCode))
                ) && 
                (
                    this.RestrictedArticles == input.RestrictedArticles ||
                    (this.RestrictedArticles != null &&
                    this.RestrictedArticles.Equals(input.RestrictedArticles))
                ) && 
                (
                    this.InsideDelivery == input.InsideDelivery ||
                    (this.InsideDelivery != null &&
                    this.InsideDelivery.Equals(input.InsideDelivery))
                ) && 
                (
                    this.ItemDisposal == input.ItemDisposal ||
                    (this.ItemDisposal != null &&
                    this.ItemDisposal.Equals(input.ItemDisposal))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Arithmetic overflow is expected while the hash is built up, and unchecked lets it
            // wrap instead of throwing.
            unchecked // Overflow is fine, just wrap
            {
                // Starts at 41 and folds each non-null member in as hash*59 + memberHash, in
                // declaration order. For example, one member with hash 7 gives 41*59+7 = 2426.
                // Null members are skipped entirely, so changing the member order changes the
                // result.
                int hashCode = 41;
                if (this.SaturdayDeliveryIndicator != null)
                    hashCode = hashCode * 59 + this.SaturdayDeliveryIndicator.GetHashCode();
                if (this.SaturdayPickupIndicator != null)
                    hashCode = hashCode * 59 + this.SaturdayPickupIndicator.GetHashCode();
                if (this.COD != null)
                    hashCode = hashCode * 59 + this.COD.GetHashCode();
                if (this.AccessPointCOD != null)
                    hashCode = hashCode * 59 + this.AccessPointCOD.GetHashCode();
                if (this.DeliverToAddresseeOnlyIndicator != null)
                    hashCode = hashCode * 59 + this.DeliverToAddresseeOnlyIndicator.GetHashCode();
                if (this.DirectDeliveryOnlyIndicator != null)
                    hashCode = hashCode * 59 + this.DirectDeliveryOnlyIndicator.GetHashCode();
                // Lists are hashed item by item, as Equals compares them with SequenceEqual.
                if (this.Notification != null)
                    foreach (var item in this.Notification)
                        hashCode = hashCode * 59 + (item == null ? 0 : item.GetHashCode());
                if (this.LabelDelivery != null)
                    hashCode = hashCode * 59 + this.LabelDelivery.GetHashCode();
                if (this.InternationalForms != null)
                    hashCode = hashCode * 59 + this.InternationalForms.GetHashCode();
                if (this.DeliveryConfirmation != null)
                    hashCode = hashCode * 59 + this.DeliveryConfirmation.GetHashCode();
                if (this.ReturnOfDocumentIndicator != null)
                    hashCode = hashCode * 59 + this.ReturnOfDocumentIndicator.GetHashCode();
                if (this.ImportControlIndicator != null)
                    hashCode = hashCode * 59 + this.ImportControlIndicator.GetHashCode();
                if (this.LabelMethod != null)
                    hashCode = hashCode * 59 + this.LabelMethod.GetHashCode();
                if (this.CommercialInvoiceRemovalIndicator != null)
                    hashCode = hashCode * 59 + this.CommercialInvoiceRemovalIndicator.GetHashCode();
                if (this.UPScarbonneutralIndicator != null)
                    hashCode = hashCode * 59 + this.UPScarbonneutralIndicator.GetHashCode();
                if (this.PreAlertNotification != null)
                    foreach (var item in this.PreAlertNotification)
                        hashCode = hashCode * 59 + (item == null ? 0 : item.GetHashCode());
                if (this.ExchangeForwardIndicator != null)
                    hashCode = hashCode * 59 + this.ExchangeForwardIndicator.GetHashCode();
                if (this.HoldForPickupIndicator != null)
                    hashCode = hashCode * 59 + this.HoldForPickupIndicator.GetHashCode();
                if (this.DropoffAtUPSFacilityIndicator != null)
                    hashCode = hashCode * 59 + this.DropoffAtUPSFacilityIndicator.GetHashCode();
                if (this.LiftGateForPickUpIndicator != null)
                    hashCode = hashCode * 59 + this.LiftGateForPickUpIndicator.GetHashCode();
                if (this.LiftGateForDeliveryIndicator != null)
                    hashCode = hashCode * 59 + this.LiftGateForDeliveryIndicator.GetHashCode();
                if (this.SDLShipmentIndicator != null)
                    hashCode = hashCode * 59 + this.SDLShipmentIndicator.GetHashCode();
                if (this.EPRAReleaseCode != null)
                    hashCode = hashCode * 59 + this.EPRAReleaseCode.GetHashCode();
                if (this.RestrictedArticles != null)
                    hashCode = hashCode * 59 + this.RestrictedArticles.GetHashCode();
                if (this.InsideDelivery != null)
                    hashCode = hashCode * 59 + this.InsideDelivery.GetHashCode();
                if (this.ItemDisposal != null)
                    hashCode = hashCode * 59 + this.ItemDisposal.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No checks are performed, so validation always succeeds whatever the member values.
            yield break;
        }
    }
}
