using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TalvaTo
{
    /// <summary>
    /// Splits free-form address lines into parts. The country lookups read COUNTRY_ISO.XML unless a
    /// loaded document is passed in.
    /// </summary>
    public class AddressMethods
    {
        /// <summary>Address data structure which breaks the address into its logical parts.</summary>
        private struct Address
        {
            public string Company;
            public string Contact;
            public string[] StreetAddress;
            public string City;
            public string State;
            public string PostalCode;
            public string Country;
        }

        /// <summary>
        /// Takes a state off the end of the address lines. AddressResult is updated through ref and
        /// is also returned. Needs at least one non-blank line, and the last line must be two
        /// characters or at least three, or the indexing throws.
        /// </summary>
        private static Address ParseAddress(string[] AddressLines, ref Address AddressResult)
        {
            //Initialize
            List<string> AddressLinesList = AddressLines.ToList();
            //Trim up options and remove non addressable lines (ex: empty lines)
            for (int i = AddressLinesList.Count() - 1; i >= 0; i--) {
                AddressLinesList[i] = AddressLinesList[i].Trim();
                if (AddressLinesList[i].Length == 0) AddressLinesList.RemoveAt(i);
            }

            //Might this be Canada or the US?  Hey, why not?  Let's see if they have a state
            if (AddressResult.Country == null || "US;CA;".Contains(AddressResult.Country) || AddressResult.Country.Length == 0) {
                if (AddressResult.State == null || AddressResult.State.Length == 0) {
                    //Last line of address is city, state zip, and we want to know what state is here...
                    int i = AddressLinesList.Count - 1;

                    if (AddressLinesList[i].Length == 2) {
                        //Wow, that was easy:  state is the last thing in the address.
                        AddressResult.State = AddressLinesList[i];
                        AddressLinesList.RemoveAt(AddressLinesList.Count - 1);
                    } else if (" ,".Contains(AddressLinesList[i].Substring(AddressLinesList[i].Length - 3, 1))) {
                        AddressResult.State = AddressLinesList[i].Substring(AddressLinesList[i].Length - 2);
                        AddressLinesList[i] = AddressLinesList[i].Substring(0, AddressLinesList[i].Length - 3).Trim();
                        if (AddressLinesList[i].EndsWith(",")) AddressLinesList[i] = AddressLinesList[i].Substring(0, AddressLinesList[i].Length - 1).Trim();
                        // A line that held only the state is dropped.
                        if (AddressLinesList[i].Length == 0) AddressLinesList.RemoveAt(i);
                    } else {
                        // Empty, not null, records that no state was found.
                        AddressResult.State = "";
                    }
                }
            }

            //We only want to see if we have a state if we didn't already figure it out above
            if (AddressResult.State == null || AddressResult.State.Length == 0) {
                //Last line of address is city, state zip, and we want to know what state is here...
                int i = AddressLinesList.Count - 1;

                if (AddressLinesList[i].Length == 2) {
                    //Wow, that was easy:  state is the last thing in the address.
                    AddressResult.State = AddressLinesList[i];
                    AddressLinesList.RemoveAt(AddressLinesList.Count - 1);
                } else if (" ,".Contains(AddressLinesList[i].Substring(AddressLinesList[i].Length - 3, 1))) {
                    AddressResult.State = AddressLinesList[i].Substring(AddressLinesList[i].Length - 2);
                    AddressLinesList[i] = AddressLinesList[i].Substring(0, AddressLinesList[i].Length - 3).Trim();
                    if (AddressLinesList[i].EndsWith(",")) AddressLinesList[i] = AddressLinesList[i].Substring(0, AddressLinesList[i].Length - 1).Trim();
                    if (AddressLinesList[i].Length == 0) AddressLinesList.RemoveAt(i);
                } else {
                    AddressResult.State = "";
                }
            }

            return AddressResult;
        }
        #region CityStateZip
        public struct CSZ
        {
            public string City;
            public string State;
            public string Zip;
            public string Original;
        }
        /// <summary>
        /// Only comma-separated input is split. Without a comma, or with more than three parts,
        /// only Original is set. "Austin, TX 78701" and "Austin, TX, 78701" both give Austin, TX,
        /// 78701.
        /// </summary>
        public static CSZ ParseCityStateZip(string CityStateZip)
        {
            CSZ CityStateZipResult = new CSZ();

            CityStateZipResult.Original = CityStateZip;

            //Trim up options
            CityStateZip = CityStateZip.Trim();

            //First, split up by commas.  The first part is the city.
            if (CityStateZip.Contains(",")) {
                List<string> SplitCityStateZip = CityStateZip.Split(new char[] { ',' }).ToList();
                if (SplitCityStateZip.Count == 3) {
                    CityStateZipResult.City = SplitCityStateZip[0].Trim();
                    CityStateZipResult.State = SplitCityStateZip[1].Trim();
                    CityStateZipResult.Zip = SplitCityStateZip[2].Trim();
                } else if (SplitCityStateZip.Count == 2) {
                    CityStateZipResult.City = SplitCityStateZip[0].Trim();
                    SplitCityStateZip[1] = SplitCityStateZip[1].Trim();
                    if (SplitCityStateZip[1].Length > 1) {
                        if (SplitCityStateZip[1].Length == 2) {
                            CityStateZipResult.State = SplitCityStateZip[1];
                        } else if (SplitCityStateZip[1].Substring(2, 1) == " ") {
                            CityStateZipResult.State = SplitCityStateZip[1].Substring(0, 2);
                            CityStateZipResult.Zip = SplitCityStateZip[1].Substring(3).Trim();
                        }
                    }
                }
            }

            return CityStateZipResult;
        }
        #endregion

        /// <summary>
        /// CarrierSCAC picks which NAME under the country is read. Pass XCountries in a loop;
        /// otherwise the file is loaded from the current directory on every call.
        /// </summary>
        public static string GetCountryName(string CountryISO, XElement XCountries = null, string CarrierSCAC = "ISO")
        {
            string Result = "";
            if (XCountries == null) XCountries = XElement.Load(@"COUNTRY_ISO.XML");
            Result = XmlLinq.ReadXPath(XCountries, "//COUNTRY[@ISO='" + CountryISO + "']/NAME[@SCAC='" + CarrierSCAC + "']", "");
            return Result;
        }

        public static string GetCountryISO(string CountryName, XElement XCountries = null)
        {
            string Result = "";
            if (XCountries == null) XCountries = XElement.Load(@"COUNTRY_ISO.XML");
            // Matches a NAME of any SCAC, so any carrier's spelling of the country yields its ISO
            // code.
            Result = XmlLinq.ReadXPath(XCountries, "//COUNTRY[NAME=" + XmlLinq.XPathLiteral(CountryName) + "]/@ISO", "");
            return Result;
        }
    }
}
