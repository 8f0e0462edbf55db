using System;
using System.Text;
using SytaRo;

// Reads each record in turn, as a card reader would, and prints what DravaRixInfo makes of it.
// Usage: dotnet run --project example -- "<scan text>" "<record text>" ["<record text>" ...]
byte[] scan = Encoding.ASCII.GetBytes(args[0]);

for (int i = 1; i < args.Length; i++)
{
    byte[] record = new byte[1500];
    Encoding.ASCII.GetBytes(args[i]).CopyTo(record, 0);

    bool b_read = DravaRixInfo.Initialize(record);
    DravaRixInfo.UnlockPDF(scan, out byte[] unlocked);

    string s_S_unlocked = Encoding.ASCII.GetString(unlocked, 0, 26 + scan.Length).Replace('\0', '.');
    Console.WriteLine($"{b_read} ScanSN={DravaRixInfo.ScanSN} unlocked={s_S_unlocked}");
}
