/*
 * Pulls shipments from the business SOAP service and turns each one into an order in the inherited
 * collection. getMsgNums only logs two config values and reports one message. downloadMsg sends a
 * single searchShipmentsByDeliveryName request keyed on the CARRIER_CODE setting. It then maps
 * each returned shipment's delivery address, dates, contact, package count and declared value onto
 * a new order. PrintDebug echoes the waybill identifiers to the console.
 */
using System;
using System.Web;

using miritia.comm;
using miritia.lgx.comm;
using miritia.lgx.carrier.loomis;
using comm = miritia.comm;
using System.Data.SqlClient;
using System.Globalization;
using Loomis.LoomisBusinessService;

namespace Loomis
{
    public class ShipmentServiceEDIAccess : EDIAccess
    {
        #region Methods
        /// <summary>
        /// Returns 1 for any ID. The real number of orders is only known once downloadMsg sizes the
        /// collection from the response.
        /// </summary>
        public override int getMsgNums(long iSID, int iDcgFilter)
        {
            string mUsername = config("EC_USERNAME");
            string mCarrierCode = config("CARRIER_CODE");

            LDebug.write(String.Format("Username={0}", mUsername));
            LDebug.write(String.Format("CarrierCode={0}", mCarrierCode));

            LDebug.write("entering..." + iSID);


            return 1;
        }
        /// <summary>
        /// Each order gets lInfo.iCarrierID as its carrier.
        /// </summary>
        public override long downloadMsg(long iSID)
        {

            var mUsername = config("EC_USERNAME");
            var mCarrierCode = config("CARRIER_CODE");

            LDebug.write(String.Format("Username={0}", mUsername));
            LDebug.write(String.Format("CarrierCode={0}", mCarrierCode));

            LDebug.write("entering..." + iSID);

            // A zero ID or option returns 0 with no request sent, and a service error or an exception
            // returns 0 too. Every other path returns 1.
            if (iSID == 0 || lInfo.iOptionID == 0) return 0;

            // The file path is just the ID as text, so ID 42 gives "42".
            pCol.setFilePath(String.Format(@"{0}", iSID));

            // The proxy constructor loads this same setting, so the later Url assignment keeps the
            // address it already has.
            var mWSUrl = Loomis.Properties.Settings.Default.ShipService_URL_Test;

            LDebug.write(string.Format("mWSUrl={0}", mWSUrl));
            var proxy = new USSBusinessService();
            // Setting UseDefaultCredentials before Url marks the credentials as chosen explicitly.
            // The Url setter then never clears them, even when moving away from a localhost
            // address.
            proxy.UseDefaultCredentials = true;
            proxy.Url = mWSUrl;
            proxy.AllowAutoRedirect = true;

            try
            {
                LDebug.write(string.Format("create request"));
                var request = new SearchShipmentsByDeliveryNameRq();
                // The context carries the EC_USERNAME setting as requester. The search itself is
                // keyed only on the CARRIER_CODE setting, sent as the sender name.
                request.actx = new ActxRqWSE() { requester = mUsername, language = "en", version = 1 };
                request.intelligentWaybill = false;
                request.senderName = mCarrierCode;
                request.waybillStatus = "-1";

                LDebug.write(string.Format("request {0}", request.senderName));

                // The call blocks until the response arrives. A SOAP fault or transport failure is
                // thrown and ends in the catch below.
                var rs = proxy.searchShipmentsByDeliveryName(request);
                // This runs before the error check, so error responses are printed too. It prints
                // shipments only when waybillCount is above zero.
                PrintDebug(rs);
                // A service error reaches only the console. No orders are added and the method
                // returns 0.
                if (rs.errorRs.repError != null)
                {
                    Console.WriteLine("Error Code {0}\n", rs.errorRs.repError.code);
                    Console.WriteLine("Error Description {0}", rs.errorRs.repError.desc);
                    return 0;
                }
                else
                {
                    // The collection is sized to the shipment count before any order is added,
                    // with one order per shipment.
                    pCol.setOrders(rs.shipments.Length);
                    LDebug.write(string.Format("waybill count {0}", rs.shipments.Length));
                    foreach (var ship in rs.shipments)
                    {

                        LDebug.write(string.Format("ship waybill {0}", ship.waybillNum));

                        Console.WriteLine("Current PIN {0}\n", ship.waybillNum);

                        var _order = pCol.AddOrder();

                        _order.iCarrierID = lInfo.iCarrierID;

                        _order.iStatus = "DW";

                        _order.sMTI_ECCompanyCode = ship.waybillNum == null ? "": ship.waybillNum;
                        _order.sMTI_Notes = ship.customerCommentLine == null ? "" : ship.customerCommentLine;
                        // A null shipper name appends nothing after the colon. An empty comment
                        // with shipper "X" gives " , ORIGIN: X".
                        _order.sMTI_Notes += " , ORIGIN: " + ship.shipperName;
                        _order.sREF07_BOLNumber = ship.bolNumber;
                        _order.sMTI_EPA = ship.pin;

                        _order.sN1_CompanyName = ship.deliveryName == null ? "" : ship.deliveryName;

                        _order.sN3_Address1 = ship.deliveryAddress1 == null ? "" : ship.deliveryAddress1;
                        _order.sN3_Address2 = ship.deliveryAddress2 == null ? "" : ship.deliveryAddress2;

                        _order.sN4_City = ship.deliveryCity == null ? "" : ship.deliveryCity;
                        _order.sN4_State = ship.deliveryProvince == null ? "" : ship.deliveryProvince;
                        _order.sN4_Zip = ship.deliveryPostalCode == null ? "" : ship.deliveryPostalCode;

                        // The country is fixed, whatever deliveryProvince holds.
                        _order.sN4_Country = "USA";

                        _order.sPER04_Contact = ship.deliveryName == null ? "" : ship.deliveryName;

                        _order.sMTI_CallForAppointment = "Y";

                        // The dispatch date takes the first of five fields that is neither null
                        // nor empty, in this order: authorizedDaytime,
                        // deliveryAppointmentDateTime, deliveryDateTime, deliveryRescheduleDate,
                        // plannedDeliveryDate.
                        var mDispatchDate = ship.authorizedDaytime;
                        if (mDispatchDate == null || mDispatchDate == "")
                        {
                            mDispatchDate = ship.deliveryAppointmentDateTime;
                        }
                        if (mDispatchDate == null || mDispatchDate == "")
                        {
                            mDispatchDate = ship.deliveryDateTime;
                        }
                        if (mDispatchDate == null || mDispatchDate == "")
                        {
                            mDispatchDate = ship.deliveryRescheduleDate;
                        }
                        if (mDispatchDate == null || mDispatchDate == "")
                        {
                            mDispatchDate = ship.plannedDeliveryDate;
                        }

                        // The scheduled delivery day comes from deliveryLabelOlddate alone and is
                        // not part of the fallback chain above.
                        _order.sMTI_ScheduledDeliveryDay = ship.deliveryLabelOlddate == null ? "" : ship.deliveryLabelOlddate;

                        // Parsed with the current culture. Null, empty or unreadable text becomes
                        // DateTime.MinValue.
                        DateTime _scheduledDate;
                        DateTime.TryParse(mDispatchDate, out _scheduledDate);
                        // All three strings come from one parsed value: month-first, 12-hour time,
                        // and day-first. After a failed parse they read 01010001, 12:00AM and
                        // 01/01/0001. The AM/PM suffix uses the current culture's designators.
                        _order.sMTI_DispatchDate = _scheduledDate.ToString("MMddyyyy");
                        _order.sMTI_ScheduledDeliveryDateTime = _scheduledDate.ToString("hh:mmtt");
                        _order.sMTI_ScheduledDeliveryDate = _scheduledDate.ToString("dd/MM/yyyy");


                        _order.sMTI_ContactEmails = ship.deliveryNotificationEmail;

                        _order.sMTI_PhoneNumber = ship.deliveryTelephone;
                        if (_order.sMTI_PhoneNumber != null)
                        {
                            // Longer numbers keep only their first 15 characters, so an
                            // 18-character value loses its last 3.
                            if (_order.sMTI_PhoneNumber.Length > 15)
                            {
                                _order.sMTI_PhoneNumber = _order.sMTI_PhoneNumber.Substring(0, 15);
                            }
                        }

                        // This text becomes the order description further down.
                        var mReasonAndRef = "CO CODE: " + ship.shipperDistributionCenter;

                        _order.sG62_CallerName = ship.senderName;
                        _order.sDetailReferenceNumber = ship.cl1Number;

                        _order.sMTA01_CompanyName = ship.deliveryName == null ? "" : ship.deliveryName;

                        _order.sMTA02_Address = ship.deliveryAddress1 == null ? "" : ship.deliveryAddress1;
                        // The two address lines are joined with no separator, so "A" and "B" give
                        // "AB".
                        _order.sMTA02_Address += ship.deliveryAddress2 == null ? "" : ship.deliveryAddress2;

                        _order.sMTA04_City = ship.deliveryCity == null ? "" : ship.deliveryCity;
                        _order.sMTA05_State = ship.deliveryProvince == null ? "" : ship.deliveryProvince;
                        _order.sMTA06_Zip = ship.deliveryPostalCode == null ? "" : ship.deliveryPostalCode;

                        // Null becomes "0" here, but any other text is copied unchanged.
                        _order.sCTT01_TotalPackages = ship.piecesCount == null ? "0" : ship.piecesCount;
                        // Null converts to 0. Non-numeric text throws FormatException, which ends
                        // the whole download in the catch.
                        _order.siPackages = Convert.ToInt32(ship.piecesCount);

                        // The value is parsed and printed with the invariant culture, so "12.50"
                        // becomes "12.5" and null becomes "0". Unreadable text throws and is
                        // handled by the catch.
                        var mAmount = Convert.ToDouble(ship.declaredValue, CultureInfo.InvariantCulture);
                        _order.sAMT_DeclaredValue = mAmount.ToString(CultureInfo.InvariantCulture);

                        _order.sMTI_Description = mReasonAndRef;

                        _order.sMTI_Weight = ship.totalWeight == null ? "" : ship.totalWeight;


                        //time
                        var mZoneName = _order.sMTA05_State + "Zone";

                        // This parses to midnight of the current day, so the option window always
                        // starts at 12:00AM.
                        var _hours = DateTime.Parse("00:00", CultureInfo.InvariantCulture);

                        _order.sMTI_ServiceType = "";
                        _order.sMTI_DeliveryType = "";

                        _order.sMTI_OptionTimeStart = _hours.ToString("hh:mmtt");


                        // A midnight time, which includes every failed parse, gets an end 23.99
                        // hours after midnight (23:59:24), shown as 11:59PM.
                        if (_scheduledDate.ToString("hh:mmtt") == "12:00AM")
                        {
                            _order.sMTI_OptionTimeEnd = _hours.AddHours(23.99).ToString("hh:mmtt");
                        }
                        else
                        {
                            // This end is half an hour after the scheduled time.
                            _order.sMTI_OptionTimeEnd = _scheduledDate.AddHours(0.5).ToString("hh:mmtt");
                        }

                        // The zone is the province text plus "Zone", so "ON" gives "ONZone".
                        _order.sMTI_Zone = mZoneName;

                        // Zero packages, whether from null or "0", is raised to 1. The text total
                        // set earlier still reads "0".
                        if (_order.siPackages == 0)
                        {
                            _order.siPackages = 1;
                        }
                        // A null postal code was already mapped to "", so both null and empty mark
                        // the order to be bypassed.
                        if(_order.sN4_Zip == "")
                        {
                            _order.bBypassOrder = true;
                        }
                        LDebug.write(string.Format("ship pin {0}", ship.pin));
                        // On each pass, every entry GetEntries returns for these keys is set to
                        // this shipment's raw waybill number. That value can be null, whereas
                        // sMTI_ECCompanyCode has null mapped to "".
                        var list = pCol.GetEntries("11", "MTI01");
                        foreach (var item in list)
                        {
                            item.sValue = ship.waybillNum;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // Only the stack trace is logged. Shipments after the failing one are not added,
                // so the method returns 0: the download did not complete.
                LDebug.write(string.Format("Exception {0}", e.StackTrace));
                return 0;
            }

            return 1;
        }
        #endregion

        #region Utilities

        /// <summary>
        /// This checks waybillCount, not the array length. For each shipment it writes the CL1,
        /// AEG, BOL, waybill and PIN values, and it prints a notice when the count is zero or
        /// below.
        /// </summary>
        public static void PrintDebug(SearchShipmentsByDeliveryNameRs msg)
        {

            if (msg.waybillCount > 0)
            {
                foreach (ShipmentTypeWSE shipment in msg.shipments)
                {
                    Console.WriteLine("Waybill CL1 {0}\n", shipment.cl1Number);
                    Console.WriteLine("Waybill AEG {0}\n", shipment.aegNumber);
                    Console.WriteLine("Waybill BOL {0}\n", shipment.bolNumber);
                    Console.WriteLine("Waybill Number {0} \n", shipment.waybillNum);
                    Console.WriteLine("pin {0}\n", shipment.pin);
                }
            }
            else
            {
                Console.WriteLine("No waybill data in request");
            }

        }

        public static void PrintDebug(SearchAddressBookByPhoneRs msg)
        {
            int error = msg.errorRs.repError != null ? 1 : 0;
            if (error == 0)
            {
                foreach (var i in msg.addresses)
                {
                }

            }
        }

        #endregion
    }

}
