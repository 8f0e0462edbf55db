using System.Text;
using SytaRo;
using Xunit;

namespace SytaRo.Tests
{
    /// <summary>
    /// DravaRixInfo keeps one record in static fields, so its tests stand in this one class,
    /// which xunit runs one test after another.
    /// </summary>
    public class DravaRixInfoTests
    {
        static byte[] P_array_bytes_Scan = Encoding.ASCII.GetBytes("SCAN");

        // The record's ASCII bytes in a new zero-filled 1500-byte buffer, as the example hands it on.
        private static byte[] fnc_AB_record(string p_S)
        {
            byte[] array_B = new byte[1500];
            Encoding.ASCII.GetBytes(p_S).CopyTo(array_B, 0);
            return array_B;
        }

        private static string fnc_S_unlocked(int p_length)
        {
            DravaRixInfo.UnlockPDF(P_array_bytes_Scan, out byte[] unlocked);
            return Encoding.ASCII.GetString(unlocked, 0, p_length);
        }

        [Fact]
        public void ZeroZeroRecord_ReadsSerialAfterFourBytes()
        {
            Assert.True(DravaRixInfo.Initialize(fnc_AB_record("00 SERIAL: 00001234567890 KEY: EMP0042")));
            Assert.Equal("1234567890", DravaRixInfo.ScanSN);
        }

        [Fact]
        public void GemscrRecord_ReadsEachValueRightAfterItsLabel()
        {
            Assert.True(DravaRixInfo.Initialize(fnc_AB_record("GEMSCR serial_number1234567890CardNumberEMP0042")));
            Assert.Equal("1234567890", DravaRixInfo.ScanSN);
            Assert.Equal("1234567890EMP0042", fnc_S_unlocked(17));
        }

        [Fact]
        public void FcRecord_KeepsDashInScanSN_AndPutsZeroInBranchID()
        {
            // The four bytes after "SERIAL: " are skipped here too. The dash stays in ScanSN but
            // becomes '0' in BranchID.
            Assert.True(DravaRixInfo.Initialize(fnc_AB_record("[FC] SERIAL: 1111AB-DEF-GHI KEY: K1")));
            Assert.Equal("AB-DEF-GHI", DravaRixInfo.ScanSN);
            Assert.Equal("AB0DEF0GHIK1", fnc_S_unlocked(12));
        }

        [Fact]
        public void ShortSerialWithDash_KeepsTenByteBranchID_ForItAndLaterRecords()
        {
            Assert.True(DravaRixInfo.Initialize(fnc_AB_record("00 KEY: K1 SERIAL: 000012-34")));
            // Serial "12-34" fills only five BranchID bytes, with the dash read as '0'. The other
            // five stay zero so the key still starts at offset 10, and the next record keeps that
            // width.
            Assert.Equal("12034\0\0\0\0\0K1", fnc_S_unlocked(12));
            Assert.True(DravaRixInfo.Initialize(fnc_AB_record("00 SERIAL: 00001234567890 KEY: EMP0042")));
            Assert.Equal("1234567890EMP0042", fnc_S_unlocked(17));
        }

        [Fact]
        public void RecordWithoutKey_AfterAGoodOne_ReadsFalse_AndUnlocksToEmptyText()
        {
            Assert.True(DravaRixInfo.Initialize(fnc_AB_record("00 SERIAL: 00001234567890 KEY: EMP0042")));
            Assert.False(DravaRixInfo.Initialize(fnc_AB_record("00 SERIAL: 00009876543210")));
            // A failed read keeps nothing of the earlier record, so the unlocked text starts with
            // a zero byte.
            Assert.Equal("\0", fnc_S_unlocked(1));
        }

        [Theory]
        [InlineData("GEMSCR serial_number1234567890")]             // GEMSCR without CardNumber
        [InlineData("CARD SERIAL: 1111ABCDEFGHIJ KEY: K1")]         // neither GEMSCR, "00" nor "[FC]"
        [InlineData("00 SERIAL: 00001234567890\0KEY: EMP0042")]    // key after the first zero byte
        public void RecordWithoutAKeyThatCanBeRead_ReadsFalse(string p_S_record)
        {
            // A key that follows the first zero byte is not found.
            Assert.False(DravaRixInfo.Initialize(fnc_AB_record(p_S_record)));
        }

        [Fact]
        public void UnlockPDF_LaysOutBranchID_UserID_ThenScan()
        {
            Assert.True(DravaRixInfo.Initialize(fnc_AB_record("00 SERIAL: 00001234567890 KEY: EMP0042")));
            // The unlocked bytes hold a 10-byte BranchID, then the user ID zero-padded to 16
            // bytes, then the scan bytes at offset 26. Here "EMP0042" is 7 bytes plus 9 zeros.
            Assert.Equal("1234567890EMP0042\0\0\0\0\0\0\0\0\0SCAN", fnc_S_unlocked(30));
        }
    }
}
