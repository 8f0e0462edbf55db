using System;
using System.Linq;
using System.Text;


namespace SytaRo
{
    /// <summary>
    /// Holds one scanned record in static fields, so calls share state and must not overlap.
    /// </summary>
    public class DravaRixInfo
    {
        static string P_strSerial = string.Empty;          // BRANCH ID  = serial number  
        static string P_strID = string.Empty;              // USER ID    = employee ID
        static byte []
              P_array_bytes_BranchID = new   // BRANCH ID  = serial number       
                                      byte[10];
        static byte []
              P_array_bytes_UserID = new      // USER  ID   = employee number     
                                      byte[16];
        static byte []
              P_array_bytes_Header =
                                      new       
                                      byte[26];
        static byte[] array_B_BigByteArray = new byte[1500];
        public static string ScanSN;

        //---------------------------------------

        //---------------------------------------
        private static string fnc_S_convertNullStrBytesToString(byte[] p_array_B)
        {
            string s_S_text = "";

            for (int i = 0; i < p_array_B.Length; i++)
            {
                // Stops at the first zero byte. Each byte becomes one char, so no multi-byte
                // decoding is done.
                if (p_array_B[i] == 0) break;
                s_S_text += (char)p_array_B[i];
            }

            return s_S_text;
        }
        //-----------------------------------
        //-----------------------------------
        private static byte[] fnc_AB_convertStringToBytes(string p_S)
        {
            // ASCII encoding turns any non-ASCII character into '?', one byte per character.
            return new ASCIIEncoding().GetBytes(p_S);
        }
        //-----------------------------------
        //-----------------------------------
        private static void fnc_V_copyBytesAt(byte[] p_array_Src, int p_offset, byte[] p_array_Dest, int p_length)
        {
            // The destination is zeroed first, so a bad offset or short source leaves zeros
            // instead of the previous record's bytes.
            Array.Clear(p_array_Dest, 0, p_array_Dest.Length);
            if (p_offset < 0 || p_offset >= p_array_Src.Length) return;
            // The count is limited by the requested length, the destination size and the bytes
            // left in the source, so the copy never overruns either array.
            int count = Math.Min(p_length, Math.Min(p_array_Dest.Length, p_array_Src.Length - p_offset));
            if (count > 0)
                Array.Copy(p_array_Src, p_offset, p_array_Dest, 0, count);
        }
        //======================================================
        //======================================================
        public static bool Initialize(byte[] MyBytes)
        {
            bool b_read = false;
            int intPositionOf = 0;
            int intPositionOf_Label = 0;
            // Each call reads a new record, so no key from an earlier call is kept.
            P_strID = string.Empty;

            // Indexes found in this string equal byte offsets in MyBytes, because each byte up to
            // the first zero becomes one char. Labels after the first zero byte are never found.
            string s_S_record = fnc_S_convertNullStrBytesToString(MyBytes);

            intPositionOf = s_S_record.IndexOf("GEMSCR");
            if (intPositionOf != -1)
            {                
                intPositionOf_Label = s_S_record.IndexOf("serial_number");
                // Using > 0 means a label at position 0 is treated as not found.
                if (intPositionOf_Label > 0)
                {                    
                    // "serial_number" is 13 characters, so the copy starts right after the label.
                    fnc_V_copyBytesAt(MyBytes, intPositionOf_Label + 13, P_array_bytes_BranchID, 10);  // BRANCH ID  = serial number
                    
                    ScanSN = fnc_S_convertNullStrBytesToString(P_array_bytes_BranchID);

                    P_strSerial = fnc_S_convertNullStrBytesToString(P_array_bytes_BranchID);
                }

                intPositionOf_Label = s_S_record.IndexOf("CardNumber");
                if (intPositionOf_Label > 0)
                {                    
                    fnc_V_copyBytesAt(MyBytes, intPositionOf_Label + 10, P_array_bytes_UserID, 16);   // USER ID    = employee number
                    
                    P_strID = fnc_S_convertNullStrBytesToString(P_array_bytes_UserID);
                }
                if (string.IsNullOrEmpty(P_strID))
                {
                    b_read = false;
                }
                else
                {
                    b_read = true;
                    //  1500 byte array created upon initialization
                    array_B_BigByteArray = MyBytes;
                }

                return b_read;
                
            }
            else
            {
                intPositionOf = s_S_record.IndexOf("00");
                if (intPositionOf != -1)
                {
                    intPositionOf_Label = s_S_record.IndexOf("SERIAL: ");
                    if (intPositionOf_Label > 0)
                    {
                        // "SERIAL: " is 8 characters, so +12 skips the label plus 4 more bytes
                        // before the 10-byte serial.
                        fnc_V_copyBytesAt(MyBytes, intPositionOf_Label + 12, P_array_bytes_BranchID, 10);  // BRANCH ID  = serial number
                        ScanSN = fnc_S_convertNullStrBytesToString(P_array_bytes_BranchID);
                        P_strSerial = fnc_S_convertNullStrBytesToString(P_array_bytes_BranchID);
                    }
                    if (P_strSerial.Contains('-'))
                    {
                        P_strSerial = P_strSerial.Replace('-', '0');
                        // The serial is copied into the 10-byte array, zero-padded, so a short
                        // serial such as "12-34" keeps the user ID at offset 10.
                        fnc_V_copyBytesAt(fnc_AB_convertStringToBytes(P_strSerial), 0, P_array_bytes_BranchID, 10);
                    }

                    intPositionOf_Label = s_S_record.IndexOf("KEY: ");
                    if (intPositionOf_Label > 0)
                    {
                        // "KEY: " is 5 characters, so the copy starts right after the label and
                        // takes up to 16 bytes.
                        fnc_V_copyBytesAt(MyBytes, intPositionOf_Label + 5, P_array_bytes_UserID, 16);   // USER ID    = employee number
                        P_strID = fnc_S_convertNullStrBytesToString(P_array_bytes_UserID);
                    }

                    // If the key is empty here, the method does not return. It goes on to test for
                    // "[FC]" in the same text.
                    if (string.IsNullOrEmpty(P_strID))
                    {
                        b_read = false;
                    }
                    else
                    {
                        b_read = true;
                        //  1500 byte array created upon initialization
                        array_B_BigByteArray = MyBytes;

                        return b_read;
                    }
                }

                intPositionOf = s_S_record.IndexOf("[FC]");
                if (intPositionOf != -1)
                {
                    intPositionOf_Label = s_S_record.IndexOf("SERIAL: ");
                    if (intPositionOf_Label > 0)
                    {
                        fnc_V_copyBytesAt(MyBytes, intPositionOf_Label + 12, P_array_bytes_BranchID, 10);  // BRANCH ID  = serial number
                        ScanSN = fnc_S_convertNullStrBytesToString(P_array_bytes_BranchID);
                        P_strSerial = fnc_S_convertNullStrBytesToString(P_array_bytes_BranchID);
                    }
                    if (P_strSerial.Contains('-'))
                    {
                        P_strSerial = P_strSerial.Replace('-', '0');
                        fnc_V_copyBytesAt(fnc_AB_convertStringToBytes(P_strSerial), 0, P_array_bytes_BranchID, 10);
                    }

                    intPositionOf_Label = s_S_record.IndexOf("KEY: ");
                    if (intPositionOf_Label > 0)
                    {
                        fnc_V_copyBytesAt(MyBytes, intPositionOf_Label + 5, P_array_bytes_UserID, 16);   // USER ID    = employee number
                        P_strID = fnc_S_convertNullStrBytesToString(P_array_bytes_UserID);
                    }

                    if (string.IsNullOrEmpty(P_strID))
                    {
                        b_read = false;
                    }
                    else
                    {
                        b_read = true;
                        //  1500 byte array created upon initialization
                        array_B_BigByteArray = MyBytes;

                        return b_read;
                    }
                }
            }

            return b_read;
        }
        //======================================================
        //======================================================
        
        //----------------------------------------
        // UNLOCK PDF PIN - Helper Method
        //----------------------------------------
        public static void UnlockPDF(byte[] Scan,
                                     out byte[] unlocked)
        {
            #region Cardholder Unlock PDF
            if (P_strID.Length != 0)
            {
                // Output layout is the branch ID, then the user ID right after it, then the scan.
                // With 10 + 16 bytes the header is 26 bytes, and a 1500-byte buffer leaves 1474
                // bytes for scan data.
                Array.Copy(P_array_bytes_BranchID, P_array_bytes_Header, P_array_bytes_BranchID.Length);
                Array.Copy(P_array_bytes_UserID, 0, P_array_bytes_Header, P_array_bytes_BranchID.Length, P_array_bytes_UserID.Length);

                // If the buffer is shorter than the header, only the part that fits is copied.
                Array.Copy(P_array_bytes_Header, array_B_BigByteArray, Math.Min(P_array_bytes_Header.Length, array_B_BigByteArray.Length));

                // A zero or negative value means the header fills the buffer, so no scan bytes are
                // added.
                int scanRoom = array_B_BigByteArray.Length - P_array_bytes_Header.Length;
                if (scanRoom > 0)
                    Array.Copy(Scan, 0, array_B_BigByteArray, P_array_bytes_Header.Length, Math.Min(Scan.Length, scanRoom));

                unlocked = array_B_BigByteArray;
            }
	        #endregion
            else
            {
                // Without an ID, a zero first byte marks the returned buffer as empty text.
                array_B_BigByteArray[0] = 0;
                unlocked = array_B_BigByteArray;
            }
        }


    }
    //#####################################################################
    //#####################################################################
    
    
}//--namespace SytaRo
