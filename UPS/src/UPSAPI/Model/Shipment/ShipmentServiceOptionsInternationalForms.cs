/*
 * Holds the international-forms options of a shipment as a data-contract model that
 * Newtonsoft.Json can serialize. The constructor rejects a null form-type list or product list and
 * stores every other argument as given, so omitted options stay null. The nested option objects
 * and string fields then leave the object through the DataMember names, through ToJson, which
 * writes indented JSON, and through ToString, which writes a line-per-member listing for reading.
 * Equals and GetHashCode visit the same members in the same order. Both treat the two lists
 * element by element, so instances that compare equal also hash alike. Validate adds no checks of
 * its own.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace UPSAPI.Model.Shipment
{ 
    /// <summary>
    /// Newtonsoft.Json honours DataContract and DataMember, so only members marked DataMember are
    /// serialized, under the Name given. EmitDefaultValue=false drops any member that is null. An
    /// empty string or an empty list is not null, so it is still written.
    /// </summary>
    [DataContract]
    public class ShipmentServiceOptionsInternationalForms : IEquatable<ShipmentServiceOptionsInternationalForms>, IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ShipmentServiceOptionsInternationalForms" /> class.
        /// </summary>
        public ShipmentServiceOptionsInternationalForms(List<string> formType = default(List<string>), InternationalFormsUserCreatedForm userCreatedForm = default(InternationalFormsUserCreatedForm), InternationalFormsUPSPremiumCareForm uPSPremiumCareForm = default(InternationalFormsUPSPremiumCareForm), InternationalFormsCN22Form cN22Form = default(InternationalFormsCN22Form), string additionalDocumentIndicator = default(string), string formGroupIdName = default(string), InternationalFormsEEIFilingOption eEIFilingOption = default(InternationalFormsEEIFilingOption), InternationalFormsContacts contacts = default(InternationalFormsContacts), List<InternationalFormsProduct> product = default(List<InternationalFormsProduct>), string invoiceNumber = default(string), string invoiceDate = default(string), string purchaseOrderNumber = default(string), string termsOfShipment = default(string), string reasonForExport = default(string), string comments = default(string), string declarationStatement = default(string), InternationalFormsDiscount discount = default(InternationalFormsDiscount), InternationalFormsFreightCharges freightCharges = default(InternationalFormsFreightCharges), InternationalFormsInsuranceCharges insuranceCharges = default(InternationalFormsInsuranceCharges), InternationalFormsOtherCharges otherCharges = default(InternationalFormsOtherCharges), string currencyCode = default(string), InternationalFormsBlanketPeriod blanketPeriod = default(InternationalFormsBlanketPeriod), string exportDate = default(string), string exportingCarrier = default(string), string carrierID = default(string), string inBondCode = default(string), string entryNumber = default(string), string pointOfOrigin = default(string), string pointOfOriginType = default(string), string modeOfTransport = default(string), string portOfExport = default(string), string portOfUnloading = default(string), string loadingPier = default(string), string partiesToTransaction = default(string), string routedExportTransactionIndicator = default(string), string containerizedIndicator = default(string), string overridePaperlessIndicator = default(string), string shipperMemo = default(string), string hazardousMaterialsIndicator = default(string))
        {
            // to ensure "formType" is required (not null)
            if (formType == null)
            {
                // InvalidDataException comes from System.IO rather than the argument-exception
                // family, so a caller that catches only ArgumentException will not trap this. Only
                // null is rejected: an empty list passes and is stored as is.
                throw new InvalidDataException("formType is a required property for ShipmentServiceOptionsInternationalForms and cannot be null");
            }
            else
            {
                // The caller's list is stored by reference, so items the caller adds or removes
                // later show up in this object's JSON, its equality and its hash.
                this.FormType = formType;
            }
            // to ensure "product" is required (not null)
            if (product == null)
            {
                // Product is checked after FormType, so when both are null the message names
                // FormType. As with FormType, an empty list is accepted.
                throw new InvalidDataException("product is a required property for ShipmentServiceOptionsInternationalForms and cannot be null");
            }
            else
            {
                // Stored by reference, like FormType. Products added to the caller's list
                // afterwards become part of this object.
                this.Product = product;
            }
            // From here on every argument is optional. For these reference types default(T) is
            // null, so any omitted argument leaves its property null, and null properties are
            // skipped by serialization and by GetHashCode.
            this.UserCreatedForm = userCreatedForm;
            this.UPSPremiumCareForm = uPSPremiumCareForm;
            this.CN22Form = cN22Form;
            // Indicator fields are plain strings with no check on their content. A caller passing
            // an empty string gets a non-null member that is serialized and hashed, which differs
            // from passing nothing.
            this.AdditionalDocumentIndicator = additionalDocumentIndicator;
            this.FormGroupIdName = formGroupIdName;
            // Nested option objects such as this one are kept by reference, not copied, so changes
            // made later through the caller's reference show up here.
            this.EEIFilingOption = eEIFilingOption;
            this.Contacts = contacts;
            this.InvoiceNumber = invoiceNumber;
            // The date stays the string it was given. No parsing or format check happens, and
            // Equals compares it as an ordinal, case-sensitive string, so two spellings of the
            // same date count as different.
            this.InvoiceDate = invoiceDate;
            this.PurchaseOrderNumber = purchaseOrderNumber;
            this.TermsOfShipment = termsOfShipment;
            this.ReasonForExport = reasonForExport;
            this.Comments = comments;
            this.DeclarationStatement = declarationStatement;
            // The four charge and discount objects are independent. Any of them may be null
            // without affecting the others, and each is compared through its own Equals.
            this.Discount = discount;
            this.FreightCharges = freightCharges;
            this.InsuranceCharges = insuranceCharges;
            this.OtherCharges = otherCharges;
            // The currency code is stored unvalidated, and its case matters to Equals: "usd" and
            // "USD" make two instances unequal.
            this.CurrencyCode = currencyCode;
            this.BlanketPeriod = blanketPeriod;
            // Held as text, like InvoiceDate, so any ordering or range rule between the two dates
            // is left to the receiver of the JSON.
            this.ExportDate = exportDate;
            this.ExportingCarrier = exportingCarrier;
            this.CarrierID = carrierID;
            this.InBondCode = inBondCode;
            this.EntryNumber = entryNumber;
            this.PointOfOrigin = pointOfOrigin;
            this.PointOfOriginType = pointOfOriginType;
            this.ModeOfTransport = modeOfTransport;
            this.PortOfExport = portOfExport;
            this.PortOfUnloading = portOfUnloading;
            this.LoadingPier = loadingPier;
            this.PartiesToTransaction = partiesToTransaction;
            this.RoutedExportTransactionIndicator = routedExportTransactionIndicator;
            this.ContainerizedIndicator = containerizedIndicator;
            this.OverridePaperlessIndicator = overridePaperlessIndicator;
            this.ShipperMemo = shipperMemo;
            // Assignment order here has no effect, because no property reads another. Adding a new
            // member means adding it to the constructor, to ToString, to Equals and to GetHashCode
            // alike.
            this.HazardousMaterialsIndicator = hazardousMaterialsIndicator;
        }
        
        /// <summary>
        /// Gets or Sets FormType
        /// </summary>
        [DataMember(Name="FormType", EmitDefaultValue=false)]
        public List<string> FormType { get; set; }

        /// <summary>
        /// Gets or Sets UserCreatedForm
        /// </summary>
        [DataMember(Name="UserCreatedForm", EmitDefaultValue=false)]
        public InternationalFormsUserCreatedForm UserCreatedForm { get; set; }

        /// <summary>
        /// Gets or Sets UPSPremiumCareForm
        /// </summary>
        [DataMember(Name="UPSPremiumCareForm", EmitDefaultValue=false)]
        public InternationalFormsUPSPremiumCareForm UPSPremiumCareForm { get; set; }

        /// <summary>
        /// Gets or Sets CN22Form
        /// </summary>
        [DataMember(Name="CN22Form", EmitDefaultValue=false)]
        public InternationalFormsCN22Form CN22Form { get; set; }

        /// <summary>
        /// Gets or Sets AdditionalDocumentIndicator
        /// </summary>
        [DataMember(Name="AdditionalDocumentIndicator", EmitDefaultValue=false)]
        public string AdditionalDocumentIndicator { get; set; }

        /// <summary>
        /// Gets or Sets FormGroupIdName
        /// </summary>
        [DataMember(Name="FormGroupIdName", EmitDefaultValue=false)]
        public string FormGroupIdName { get; set; }

        /// <summary>
        /// Gets or Sets EEIFilingOption
        /// </summary>
        [DataMember(Name="EEIFilingOption", EmitDefaultValue=false)]
        public InternationalFormsEEIFilingOption EEIFilingOption { get; set; }

        /// <summary>
        /// Gets or Sets Contacts
        /// </summary>
        [DataMember(Name="Contacts", EmitDefaultValue=false)]
        public InternationalFormsContacts Contacts { get; set; }

        /// <summary>
        /// Gets or Sets Product
        /// </summary>
        [DataMember(Name="Product", EmitDefaultValue=false)]
        public List<InternationalFormsProduct> Product { get; set; }

        /// <summary>
        /// Gets or Sets InvoiceNumber
        /// </summary>
        [DataMember(Name="InvoiceNumber", EmitDefaultValue=false)]
        public string InvoiceNumber { get; set; }

        /// <summary>
        /// Gets or Sets InvoiceDate
        /// </summary>
        [DataMember(Name="InvoiceDate", EmitDefaultValue=false)]
        public string InvoiceDate { get; set; }

        /// <summary>
        /// Gets or Sets PurchaseOrderNumber
        /// </summary>
        [DataMember(Name="PurchaseOrderNumber", EmitDefaultValue=false)]
        public string PurchaseOrderNumber { get; set; }

        /// <summary>
        /// Gets or Sets TermsOfShipment
        /// </summary>
        [DataMember(Name="TermsOfShipment", EmitDefaultValue=false)]
        public string TermsOfShipment { get; set; }

        /// <summary>
        /// Gets or Sets ReasonForExport
        /// </summary>
        [DataMember(Name="ReasonForExport", EmitDefaultValue=false)]
        public string ReasonForExport { get; set; }

        /// <summary>
        /// Gets or Sets Comments
        /// </summary>
        [DataMember(Name="Comments", EmitDefaultValue=false)]
        public string Comments { get; set; }

        /// <summary>
        /// Gets or Sets DeclarationStatement
        /// </summary>
        [DataMember(Name="DeclarationStatement", EmitDefaultValue=false)]
        public string DeclarationStatement { get; set; }

        /// <summary>
        /// Gets or Sets Discount
        /// </summary>
        [DataMember(Name="Discount", EmitDefaultValue=false)]
        public InternationalFormsDiscount Discount { get; set; }

        /// <summary>
        /// Gets or Sets FreightCharges
        /// </summary>
        [DataMember(Name="FreightCharges", EmitDefaultValue=false)]
        public InternationalFormsFreightCharges FreightCharges { get; set; }

        /// <summary>
        /// Gets or Sets InsuranceCharges
        /// </summary>
        [DataMember(Name="InsuranceCharges", EmitDefaultValue=false)]
        public InternationalFormsInsuranceCharges InsuranceCharges { get; set; }

        /// <summary>
        /// Gets or Sets OtherCharges
        /// </summary>
        [DataMember(Name="OtherCharges", EmitDefaultValue=false)]
        public InternationalFormsOtherCharges OtherCharges { get; set; }

        /// <summary>
        /// Gets or Sets CurrencyCode
        /// </summary>
        [DataMember(Name="CurrencyCode", EmitDefaultValue=false)]
        public string CurrencyCode { get; set; }

        /// <summary>
        /// Gets or Sets BlanketPeriod
        /// </summary>
        [DataMember(Name="BlanketPeriod", EmitDefaultValue=false)]
        public InternationalFormsBlanketPeriod BlanketPeriod { get; set; }

        /// <summary>
        /// Gets or Sets ExportDate
        /// </summary>
        [DataMember(Name="ExportDate", EmitDefaultValue=false)]
        public string ExportDate { get; set; }

        /// <summary>
        /// Gets or Sets ExportingCarrier
        /// </summary>
        [DataMember(Name="ExportingCarrier", EmitDefaultValue=false)]
        public string ExportingCarrier { get; set; }

        /// <summary>
        /// Gets or Sets CarrierID
        /// </summary>
        [DataMember(Name="CarrierID", EmitDefaultValue=false)]
        public string CarrierID { get; set; }

        /// <summary>
        /// Gets or Sets InBondCode
        /// </summary>
        [DataMember(Name="InBondCode", EmitDefaultValue=false)]
        public string InBondCode { get; set; }

        /// <summary>
        /// Gets or Sets EntryNumber
        /// </summary>
        [DataMember(Name="EntryNumber", EmitDefaultValue=false)]
        public string EntryNumber { get; set; }

        /// <summary>
        /// Gets or Sets PointOfOrigin
        /// </summary>
        [DataMember(Name="PointOfOrigin", EmitDefaultValue=false)]
        public string PointOfOrigin { get; set; }

        /// <summary>
        /// Gets or Sets PointOfOriginType
        /// </summary>
        [DataMember(Name="PointOfOriginType", EmitDefaultValue=false)]
        public string PointOfOriginType { get; set; }

        /// <summary>
        /// Gets or Sets ModeOfTransport
        /// </summary>
        [DataMember(Name="ModeOfTransport", EmitDefaultValue=false)]
        public string ModeOfTransport { get; set; }

        /// <summary>
        /// Gets or Sets PortOfExport
        /// </summary>
        [DataMember(Name="PortOfExport", EmitDefaultValue=false)]
        public string PortOfExport { get; set; }

        /// <summary>
        /// Gets or Sets PortOfUnloading
        /// </summary>
        [DataMember(Name="PortOfUnloading", EmitDefaultValue=false)]
        public string PortOfUnloading { get; set; }

        /// <summary>
        /// Gets or Sets LoadingPier
        /// </summary>
        [DataMember(Name="LoadingPier", EmitDefaultValue=false)]
        public string LoadingPier { get; set; }

        /// <summary>
        /// Gets or Sets PartiesToTransaction
        /// </summary>
        [DataMember(Name="PartiesToTransaction", EmitDefaultValue=false)]
        public string PartiesToTransaction { get; set; }

        /// <summary>
        /// Gets or Sets RoutedExportTransactionIndicator
        /// </summary>
        [DataMember(Name="RoutedExportTransactionIndicator", EmitDefaultValue=false)]
        public string RoutedExportTransactionIndicator { get; set; }

        /// <summary>
        /// Gets or Sets ContainerizedIndicator
        /// </summary>
        [DataMember(Name="ContainerizedIndicator", EmitDefaultValue=false)]
        public string ContainerizedIndicator { get; set; }

        /// <summary>
        /// Gets or Sets OverridePaperlessIndicator
        /// </summary>
        [DataMember(Name="OverridePaperlessIndicator", EmitDefaultValue=false)]
        public string OverridePaperlessIndicator { get; set; }

        /// <summary>
        /// Gets or Sets ShipperMemo
        /// </summary>
        [DataMember(Name="ShipperMemo", EmitDefaultValue=false)]
        public string ShipperMemo { get; set; }

        /// <summary>
        /// Gets or Sets HazardousMaterialsIndicator
        /// </summary>
        [DataMember(Name="HazardousMaterialsIndicator", EmitDefaultValue=false)]
        public string HazardousMaterialsIndicator { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds a readable listing with one "  Name: value" line per member, in declaration
            // order. StringBuilder.Append(object) calls the value's ToString and appends nothing
            // for null, so a missing member prints as "  Name: " with nothing after it.
            var sb = new StringBuilder();
            sb.Append("class ShipmentServiceOptionsInternationalForms {\n");
            // For a List<string> the appended text comes from List's own ToString, which gives the
            // generic type name, not the form types held in it.
            sb.Append("  FormType: ").Append(FormType).Append("\n");
            // Nested objects are printed through their own ToString overrides, so the layout of
            // those lines depends on the nested classes.
            sb.Append("  UserCreatedForm: ").Append(UserCreatedForm).Append("\n");
            sb.Append("  UPSPremiumCareForm: ").Append(UPSPremiumCareForm).Append("\n");
            sb.Append("  CN22Form: ").Append(CN22Form).Append("\n");
            sb.Append("  AdditionalDocumentIndicator: ").Append(AdditionalDocumentIndicator).Append("\n");
            sb.Append("  FormGroupIdName: ").Append(FormGroupIdName).Append("\n");
            sb.Append("  EEIFilingOption: ").Append(EEIFilingOption).Append("\n");
            sb.Append("  Contacts: ").Append(Contacts).Append("\n");
            // Like FormType, the product list prints as its type name, so product details do not
            // show up in this listing.
            sb.Append("  Product: ").Append(Product).Append("\n");
            sb.Append("  InvoiceNumber: ").Append(InvoiceNumber).Append("\n");
            sb.Append("  InvoiceDate: ").Append(InvoiceDate).Append("\n");
            sb.Append("  PurchaseOrderNumber: ").Append(PurchaseOrderNumber).Append("\n");
            sb.Append("  TermsOfShipment: ").Append(TermsOfShipment).Append("\n");
            sb.Append("  ReasonForExport: ").Append(ReasonForExport).Append("\n");
            sb.Append("  Comments: ").Append(Comments).Append("\n");
            sb.Append("  DeclarationStatement: ").Append(DeclarationStatement).Append("\n");
            sb.Append("  Discount: ").Append(Discount).Append("\n");
            sb.Append("  FreightCharges: ").Append(FreightCharges).Append("\n");
            sb.Append("  InsuranceCharges: ").Append(InsuranceCharges).Append("\n");
            sb.Append("  OtherCharges: ").Append(OtherCharges).Append("\n");
            // Strings are appended verbatim. A value containing a newline therefore breaks the
            // one-line-per-member layout.
            sb.Append("  CurrencyCode: ").Append(CurrencyCode).Append("\n");
            sb.Append("  BlanketPeriod: ").Append(BlanketPeriod).Append("\n");
            sb.Append("  ExportDate: ").Append(ExportDate).Append("\n");
            sb.Append("  ExportingCarrier: ").Append(ExportingCarrier).Append("\n");
            sb.Append("  CarrierID: ").Append(CarrierID).Append("\n");
            sb.Append("  InBondCode: ").Append(InBondCode).Append("\n");
            sb.Append("  EntryNumber: ").Append(EntryNumber).Append("\n");
            sb.Append("  PointOfOrigin: ").Append(PointOfOrigin).Append("\n");
            sb.Append("  PointOfOriginType: ").Append(PointOfOriginType).Append("\n");
            sb.Append("  ModeOfTransport: ").Append(ModeOfTransport).Append("\n");
            sb.Append("  PortOfExport: ").Append(PortOfExport).Append("\n");
            sb.Append("  PortOfUnloading: ").Append(PortOfUnloading).Append("\n");
            sb.Append("  LoadingPier: ").Append(LoadingPier).Append("\n");
            sb.Append("  PartiesToTransaction: ").Append(PartiesToTransaction).Append("\n");
            sb.Append("  RoutedExportTransactionIndicator: ").Append(RoutedExportTransactionIndicator).Append("\n");
            sb.Append("  ContainerizedIndicator: ").Append(ContainerizedIndicator).Append("\n");
            sb.Append("  OverridePaperlessIndicator: ").Append(OverridePaperlessIndicator).Append("\n");
            sb.Append("  ShipperMemo: ").Append(ShipperMemo).Append("\n");
            sb.Append("  HazardousMaterialsIndicator: ").Append(HazardousMaterialsIndicator).Append("\n");
            // The result always starts with "class ShipmentServiceOptionsInternationalForms {" and
            // ends with "}\n", whatever members are null.
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Serialization goes through JsonConvert with indentation. Because of the DataContract
            // attributes, null members are left out, and the property names written are the
            // DataMember names.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as-cast yields null for null or for an object of another type, and the typed
            // Equals returns false for null. Comparing with an unrelated object therefore returns
            // false instead of throwing.
            return this.Equals(obj as ShipmentServiceOptionsInternationalForms);
        }

        /// <summary>
        /// Returns true if ShipmentServiceOptionsInternationalForms instances are equal
        /// </summary>
        /// <param name="other">Instance of ShipmentServiceOptionsInternationalForms to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ShipmentServiceOptionsInternationalForms other)
        {
            // This class declares no operator overloads, so == here is a reference check against
            // null.
            if (other == null)
                return false;

            // Each member matches when both sides hold the same reference, both null included, or
            // when this side is non-null and its Equals accepts the other's value. The two lists
            // also need both sides non-null and then SequenceEqual, which compares item by item in
            // order with default equality. For example, FormType ["A","B"] and ["B","A"] are
            // unequal, and a null list never equals an empty one. The chain of && stops at the
            // first member that differs.
            return 
                (
                    this.FormType == other.FormType ||
                    this.FormType != null &&
                    other.FormType != null &&
                    this.FormType.SequenceEqual(other.FormType)
                ) && 
                (
                    this.UserCreatedForm == other.UserCreatedForm ||
                    this.UserCreatedForm != null &&
                    this.UserCreatedForm.Equals(other.UserCreatedForm)
                ) && 
                (
                    this.UPSPremiumCareForm == other.UPSPremiumCareForm ||
                    this.UPSPremiumCareForm != null &&
                    this.UPSPremiumCareForm.Equals(other.UPSPremiumCareForm)
                ) && 
                (
                    this.CN22Form == other.CN22Form ||
                    this.CN22Form != null &&
                    this.CN22Form.Equals(other.CN22Form)
                ) && 
                (
                    this.AdditionalDocumentIndicator == other.AdditionalDocumentIndicator ||
                    this.AdditionalDocumentIndicator != null &&
                    this.AdditionalDocumentIndicator.Equals(other.AdditionalDocumentIndicator)
                ) && 
                (
                    this.FormGroupIdName == other.FormGroupIdName ||
                    this.FormGroupIdName != null &&
                    this.FormGroupIdName.Equals(other.FormGroupIdName)
                ) && 
                (
                    this.EEIFilingOption == other.EEIFilingOption ||
                    this.EEIFilingOption != null &&
                    this.EEIFilingOption.Equals(other.EEIFilingOption)
                ) && 
                (
                    this.Contacts == other.Contacts ||
                    this.Contacts != null &&
                    this.Contacts.Equals(other.Contacts)
                ) && 
                (
                    this.Product == other.Product ||
                    this.Product != null &&
                    other.Product != null &&
                    this.Product.SequenceEqual(other.Product)
                ) && 
                (
                    this.InvoiceNumber == other.InvoiceNumber ||
                    this.InvoiceNumber != null &&
                    this.InvoiceNumber.Equals(other.InvoiceNumber)
                ) && 
                (
                    this.InvoiceDate == other.InvoiceDate ||
                    this.InvoiceDate != null &&
                    this.InvoiceDate.Equals(other.InvoiceDate)
                ) && 
                (
                    this.PurchaseOrderNumber == other.PurchaseOrderNumber ||
                    this.PurchaseOrderNumber != null &&
                    this.PurchaseOrderNumber.Equals(other.PurchaseOrderNumber)
                ) && 
                (
                    this.TermsOfShipment == other.TermsOfShipment ||
                    this.TermsOfShipment != null &&
                    this.TermsOfShipment.Equals(other.TermsOfShipment)
                ) && 
                (
                    this.ReasonForExport == other.ReasonForExport ||
                    this.ReasonForExport != null &&
                    this.ReasonForExport.Equals(other.ReasonForExport)
                ) && 
                (
                    this.Comments == other.Comments ||
                    this.Comments != null &&
                    this.Comments.Equals(other.Comments)
                ) && 
                (
                    this.DeclarationStatement == other.DeclarationStatement ||
                    this.DeclarationStatement != null &&
                    this.DeclarationStatement.Equals(other.DeclarationStatement)
                ) && 
                (
                    this.Discount == other.Discount ||
                    this.Discount != null &&
                    this.Discount.Equals(other.Discount)
                ) && 
                (
                    this.FreightCharges == other.FreightCharges ||
                    this.FreightCharges != null &&
                    this.FreightCharges.Equals(other.FreightCharges)
                ) && 
                (
                    this.InsuranceCharges == other.InsuranceCharges ||
                    this.InsuranceCharges != null &&
                    this.InsuranceCharges.Equals(other.InsuranceCharges)
                ) && 
                (
                    this.OtherCharges == other.OtherCharges ||
                    this.OtherCharges != null &&
                    this.OtherCharges.Equals(other.OtherCharges)
                ) && 
                (
                    this.CurrencyCode == other.CurrencyCode ||
                    this.CurrencyCode != null &&
                    this.CurrencyCode.Equals(other.CurrencyCode)
                ) && 
                (
                    this.BlanketPeriod == other.BlanketPeriod ||
                    this.BlanketPeriod != null &&
                    this.BlanketPeriod.Equals(other.BlanketPeriod)
                ) && 
                (
                    this.ExportDate == other.ExportDate ||
                    this.ExportDate != null &&
                    this.ExportDate.Equals(other.ExportDate)
                ) && 
                (
                    this.ExportingCarrier == other.ExportingCarrier ||
                    this.ExportingCarrier != null &&
                    this.ExportingCarrier.Equals(other.ExportingCarrier)
                ) && 
                (
                    this.CarrierID == other.CarrierID ||
                    this.CarrierID != null &&
                    this.CarrierID.Equals(other.CarrierID)
                ) && 
                (
                    this.InBondCode == other.InBondCode ||
                    this.InBondCode != null &&
                    this.InBondCode.Equals(other.InBondCode)
                ) && 
                (
                    this.EntryNumber == other.EntryNumber ||
                    this.EntryNumber != null &&
                    this.EntryNumber.Equals(other.EntryNumber)
                ) && 
                (
                    this.PointOfOrigin == other.PointOfOrigin ||
                    this.PointOfOrigin != null &&
                    this.PointOfOrigin.Equals(other.PointOfOrigin)
                ) && 
                (
                    this.PointOfOriginType == other.PointOfOriginType ||
                    this.PointOfOriginType != null &&
                    this.PointOfOriginType.Equals(other.PointOfOriginType)
                ) && 
                (
                    this.ModeOfTransport == other.ModeOfTransport ||
                    this.ModeOfTransport != null &&
                    this.ModeOfTransport.Equals(other.ModeOfTransport)
                ) && 
                (
                    this.PortOfExport == other.PortOfExport ||
                    this.PortOfExport != null &&
                    this.PortOfExport.Equals(other.PortOfExport)
                ) && 
                (
                    this.PortOfUnloading == other.PortOfUnloading ||
                    this.PortOfUnloading != null &&
                    this.PortOfUnloading.Equals(other.PortOfUnloading)
                ) && 
                (
                    this.LoadingPier == other.LoadingPier ||
                    this.LoadingPier != null &&
                    this.LoadingPier.Equals(other.LoadingPier)
                ) && 
                (
                    this.PartiesToTransaction == other.PartiesToTransaction ||
                    this.PartiesToTransaction != null &&
                    this.PartiesToTransaction.Equals(other.PartiesToTransaction)
                ) && 
                (
                    this.RoutedExportTransactionIndicator == other.RoutedExportTransactionIndicator ||
                    this.RoutedExportTransactionIndicator != null &&
                    this.RoutedExportTransactionIndicator.Equals(other.RoutedExportTransactionIndicator)
                ) && 
                (
                    this.ContainerizedIndicator == other.ContainerizedIndicator ||
                    this.ContainerizedIndicator != null &&
                    this.ContainerizedIndicator.Equals(other.ContainerizedIndicator)
                ) && 
                (
                    this.OverridePaperlessIndicator == other.OverridePaperlessIndicator ||
                    this.OverridePaperlessIndicator != null &&
                    this.OverridePaperlessIndicator.Equals(other.OverridePaperlessIndicator)
                ) && 
                (
                    this.ShipperMemo == other.ShipperMemo ||
                    this.ShipperMemo != null &&
                    this.ShipperMemo.Equals(other.ShipperMemo)
                ) && 
                (
                    this.HazardousMaterialsIndicator == other.HazardousMaterialsIndicator ||
                    this.HazardousMaterialsIndicator != null &&
                    this.HazardousMaterialsIndicator.Equals(other.HazardousMaterialsIndicator)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Each step multiplies the running value by 59 before adding, so the position of a
            // member matters. Moving the same string from InvoiceNumber to PurchaseOrderNumber
            // gives a different hash even though the set of values is unchanged.
            unchecked // Overflow is fine, just wrap
            {
                // Worked number: with only FormType set, holding one string whose hash is h, the
                // hash is 41 * 59 + h = 2419 + h. Null members are skipped and leave the running
                // value unchanged.
                int hash = 41;
                // Lists are hashed item by item, in order, as Equals compares them. Two objects
                // that Equals reports as equal therefore hash the same even when their lists are
                // separate instances.
                if (this.FormType != null)
                    foreach (var item in this.FormType)
                        hash = hash * 59 + (item == null ? 0 : item.GetHashCode());
                // Nested objects add whatever their own GetHashCode returns. For equal instances
                // to hash alike, each nested type's hash has to agree with its Equals.
                if (this.UserCreatedForm != null)
                    hash = hash * 59 + this.UserCreatedForm.GetHashCode();
                if (this.UPSPremiumCareForm != null)
                    hash = hash * 59 + this.UPSPremiumCareForm.GetHashCode();
                if (this.CN22Form != null)
                    hash = hash * 59 + this.CN22Form.GetHashCode();
                // string.GetHashCode is randomized per process on .NET Core, so the hash of this
                // object can change between runs and should not be stored or sent anywhere.
                if (this.AdditionalDocumentIndicator != null)
                    hash = hash * 59 + this.AdditionalDocumentIndicator.GetHashCode();
                if (this.FormGroupIdName != null)
                    hash = hash * 59 + this.FormGroupIdName.GetHashCode();
                if (this.EEIFilingOption != null)
                    hash = hash * 59 + this.EEIFilingOption.GetHashCode();
                if (this.Contacts != null)
                    hash = hash * 59 + this.Contacts.GetHashCode();
                // Unlike a skipped null member, a null item inside the list still counts. With
                // only an empty Product list the hash stays 41, but a list holding one null item
                // gives 41 * 59 + 0 = 2419.
                if (this.Product != null)
                    foreach (var item in this.Product)
                        hash = hash * 59 + (item == null ? 0 : item.GetHashCode());
                // The hash walk follows the same member order as Equals and ToString, which makes
                // missing members easy to spot by comparing the methods side by side.
                if (this.InvoiceNumber != null)
                    hash = hash * 59 + this.InvoiceNumber.GetHashCode();
                if (this.InvoiceDate != null)
                    hash = hash * 59 + this.InvoiceDate.GetHashCode();
                if (this.PurchaseOrderNumber != null)
                    hash = hash * 59 + this.PurchaseOrderNumber.GetHashCode();
                if (this.TermsOfShipment != null)
                    hash = hash * 59 + this.TermsOfShipment.GetHashCode();
                if (this.ReasonForExport != null)
                    hash = hash * 59 + this.ReasonForExport.GetHashCode();
                if (this.Comments != null)
                    hash = hash * 59 + this.Comments.GetHashCode();
                if (this.DeclarationStatement != null)
                    hash = hash * 59 + this.DeclarationStatement.GetHashCode();
                // A null Discount and a Discount whose own hash is 0 change the running value
                // differently: the first leaves it as it is, the second multiplies it by 59. Such
                // collisions are rare but allowed, because Equals still decides.
                if (this.Discount != null)
                    hash = hash * 59 + this.Discount.GetHashCode();
                if (this.FreightCharges != null)
                    hash = hash * 59 + this.FreightCharges.GetHashCode();
                if (this.InsuranceCharges != null)
                    hash = hash * 59 + this.InsuranceCharges.GetHashCode();
                if (this.OtherCharges != null)
                    hash = hash * 59 + this.OtherCharges.GetHashCode();
                if (this.CurrencyCode != null)
                    hash = hash * 59 + this.CurrencyCode.GetHashCode();
                if (this.BlanketPeriod != null)
                    hash = hash * 59 + this.BlanketPeriod.GetHashCode();
                // The dates are hashed as the raw strings, matching the string comparison in
                // Equals. Two spellings of one date therefore hash apart, consistent with their
                // being unequal.
                if (this.ExportDate != null)
                    hash = hash * 59 + this.ExportDate.GetHashCode();
                if (this.ExportingCarrier != null)
                    hash = hash * 59 + this.ExportingCarrier.GetHashCode();
                if (this.CarrierID != null)
                    hash = hash * 59 + this.CarrierID.GetHashCode();
                if (this.InBondCode != null)
                    hash = hash * 59 + this.InBondCode.GetHashCode();
                if (this.EntryNumber != null)
                    hash = hash * 59 + this.EntryNumber.GetHashCode();
                if (this.PointOfOrigin != null)
                    hash = hash * 59 + this.PointOfOrigin.GetHashCode();
                if (this.PointOfOriginType != null)
                    hash = hash * 59 + this.PointOfOriginType.GetHashCode();
                if (this.ModeOfTransport != null)
                    hash = hash * 59 + this.ModeOfTransport.GetHashCode();
                if (this.PortOfExport != null)
                    hash = hash * 59 + this.PortOfExport.GetHashCode();
                if (this.PortOfUnloading != null)
                    hash = hash * 59 + this.PortOfUnloading.GetHashCode();
                if (this.LoadingPier != null)
                    hash = hash * 59 + this.LoadingPier.GetHashCode();
                if (this.PartiesToTransaction != null)
                    hash = hash * 59 + this.PartiesToTransaction.GetHashCode();
                // Mutating any member after the object is placed in a HashSet or used as a
                // Dictionary key changes this hash, so the entry can no longer be found.
                if (this.RoutedExportTransactionIndicator != null)
                    hash = hash * 59 + this.RoutedExportTransactionIndicator.GetHashCode();
                if (this.ContainerizedIndicator != null)
                    hash = hash * 59 + this.ContainerizedIndicator.GetHashCode();
                if (this.OverridePaperlessIndicator != null)
                    hash = hash * 59 + this.OverridePaperlessIndicator.GetHashCode();
                if (this.ShipperMemo != null)
                    hash = hash * 59 + this.ShipperMemo.GetHashCode();
                if (this.HazardousMaterialsIndicator != null)
                    hash = hash * 59 + this.HazardousMaterialsIndicator.GetHashCode();
                // With every optional member null and both lists empty, the result is the seed 41.
                return hash;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Returns an empty sequence, so validating through IValidatableObject reports no
            // errors for this object. The non-null rule on FormType and Product is enforced only
            // in the constructor, and the public setters accept null afterwards.
            yield break;
        }
    }

}
