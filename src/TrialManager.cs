/*
 * Tracks a trial period and activation state, persisting a serial number and an activation code as
 * one comma-separated registry value. The serial number ties an 8-hex-digit hash of a machine
 * registry value to its creation time, from which elapsed trial days are measured. The constructor
 * reads or creates the fields, derives the start time, writes them back and computes the state.
 * ActivationSuccess stores a new code, recomputes the state and saves again. The public properties
 * read the cached fields and state.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace _52Pickup
{
    // Trial manager
    internal class TrialManager
    {
        public enum States
        {
            TRYING,
            EXPIRED,
            REGISTERED,
            BAD_SN
        }

        private const String UNIQUE_REG_KEY = @"HKEY_LOCAL_MACHINE\SOFTWARE\MICROSOFT\WINDOWS\CurrentVersion";
        private const String UNIQUE_REG_NAME = "Productid";

        /// <summary>
        /// Set only in the constructor and in ActivationSuccess, so status does not change to
        /// EXPIRED while the program is running.
        /// </summary>
        private States state;         // Only for external consumption.

        private String[] regStringFields;   // SerialNumber and ActivationCode
        private DateTime snTime;            // Extracted from SerialNumber

        private int allottedDays;
        private String registryCompanyName;

        // Arguments: days total to try
        public TrialManager(int p_days, String p_registryCompanyName)
        {
            allottedDays = p_days;
            registryCompanyName = p_registryCompanyName;

            // The order matters: GetTimeFromSN needs the serial field, and saving before the
            // status check makes a newly created serial persist.
            regStringFields = GetRegString();
            this.snTime = GetTimeFromSN(regStringFields[0]);
            SaveRegString();

            state = DetermineStatus();
        }

        private DateTime GetTimeFromSN(String p_sn)
        {
            // Reverses the encoding in CreateSerialNumber. It takes the hex digits after the
            // 8-digit hash prefix and XORs them with the same constant to recover the DateTime
            // binary value.
            return DateTime.FromBinary(Convert.ToInt64(p_sn.Substring(8), 16) ^ 19701204);
        }

        private void SaveRegString()
        {
            // The code field may be empty, giving "serial," which GetRegString splits back into
            // two fields.
            String serString = regStringFields[0] + "," + regStringFields[1];

            RegistryKey localMachine = Registry.LocalMachine.OpenSubKey("SOFTWARE", true);
            RegistryKey ourKey = localMachine.CreateSubKey(registryCompanyName);
            ourKey.SetValue( "token", serString);
            localMachine.Close();
            ourKey.Close();
        }

        // Game triage to determine state
        private States DetermineStatus()
        {
            // The checks run in a fixed order of precedence: a serial that does not match this
            // machine wins, then a valid activation code, then expiry.
            if (!SerialNumberIsValid(regStringFields[0]))
            {
                return States.BAD_SN;
            }
            if (ActivationCodeIsValid(regStringFields[1], regStringFields[0]))
            {
                return States.REGISTERED;
            }
            // For example, with 30 allotted days, 31.5 elapsed days gives EXPIRED, while exactly
            // 30.0 still gives TRYING.
            if (DateTime.Now.Subtract(snTime).TotalDays > allottedDays)
            {
                return States.EXPIRED;
            }

            return States.TRYING;
        } // state


        public String activationCode
        {
            get 
            { 
                return regStringFields[1];
            }
        }

        public String fut
        {
            get
            {
                return regStringFields[0];
            }
        }

        // External status
        public States status
        {
            get
            {
                return state;
            }
        } // status

        public int unitsRemaining
        {
            get
            {
                // The cast truncates, so 2.9 elapsed days out of 30 reports 28. After expiry the
                // result becomes negative.
                return allottedDays - (int)DateTime.Now.Subtract(snTime).TotalDays;
            }
        } // unitsRemaining

        public String unitsName
        {
            get
            {
                return "Days";
            }
        } // unitsName

    #region DOWN TO THE METAL

        private String[] GetRegString()
        {
            String regString;
            try
            {
                regString = (String)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\" + registryCompanyName, "token", "");
            }
            catch(Exception)
            {
                regString = "";
            }

            // A missing key yields null and a missing value yields the empty default. Either case
            // starts a fresh serial with an empty activation code.
            if (regString == "" || regString == null)
            {
                regString = CreateSerialNumber() + ",";
            }
            // A limit of two fields keeps any later commas inside the activation code. A value
            // with no comma yields one field and falls through to the rebuild below.
            String[] fields = regString.Split(new Char[] { ',' }, 2);

            if (fields.Length != 2)
            {
                fields = new String[2] { DateTime.Now.ToBinary().ToString(), "" };
            }
            return fields;
        } // GetRegString

        private string CreateSerialNumber()
        {
            String regId = (String)Registry.GetValue(UNIQUE_REG_KEY, UNIQUE_REG_NAME, "");
            if (regId != "")
            {
                // The hash is padded to 8 hex digits, then the timestamp hex follows with no fixed
                // width. GetTimeFromSN depends on that 8-character boundary.
                regId = string.Format("{0:X8}", regId.GetHashCode()) +
                    string.Format("{0:X}", (DateTime.Now.ToBinary() ^ 19701204));
            }
            return regId;
        } // CreateSerialNumber

        // Performs a couple of small acknowledgement routings and triggers
        // a determination of the state of the component again, as a public app
        // method (external view)
        public void ActivationSuccess(String p_code)
        {
            // The code is saved even when it does not validate, so callers must read status
            // afterward to learn whether it was accepted.
            regStringFields[1] = p_code;
            state = DetermineStatus();
            SaveRegString();
        } // ActivationSuccess

        // Checks the first portion of p_code against the first portion
        // of the stored serial number, returns true/false if 
        // activation code seems valid
        private bool ActivationCodeIsValid(String p_code, String p_sn)
        {
            bool valid = false;

            if (p_code.Length == 0) { return false; }
            if (p_sn.Length == 0) { return false; }

            try
            {
                // Any code or serial shorter than 8 characters, or not valid hex, throws here and
                // is treated as invalid by the catch.
                int encryptedPortion = Convert.ToInt32(p_code.Substring(0, 8), 16);
                int keyPortion = Convert.ToInt32(p_sn.Substring(0, 8), 16);
                if ((encryptedPortion ^ 19701204) == keyPortion)
                {
                    valid = true;
                }
            }
            catch (System.Exception)
            {
                valid = false;
            }

            return valid;
        }

        private bool SerialNumberIsValid(String p_sn)
        {
            if (p_sn.Length == 0) { return false; }

            bool valid = false;
            String regId = (String)Registry.GetValue(UNIQUE_REG_KEY, UNIQUE_REG_NAME, "");
            // The hash is recomputed from the live machine value, so a serial created from a
            // different value fails the prefix match.
            regId = string.Format("{0:X8}", regId.GetHashCode());
            if (regId == p_sn.Substring(0, 8))
            {
                valid = true;
            }
            return valid;
        } // SerialNumberIsValid

        #endregion DOWN TO THE METAL
    } // TrialManager
}
