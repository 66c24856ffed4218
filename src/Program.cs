/*
 * Reads the file path given as the first argument and checks that the file's first eight bytes
 * match the expected header. It then adds 2 to the 16-bit count stored in bytes 8–9 and writes the
 * ten bytes back in place, reporting the outcome in message boxes.
 */
using System;

using System.IO;

using System.Text;

using System.Windows.Forms;



namespace FixCustomGT2VOL {

    class Program {

        [STAThread]

        static void Main(string[] args) {

            if (args.Length == 0 || !File.Exists(args[0])) {

                MessageBox.Show("Drag the VOL file over this FixCustomGT2Vol.exe to fix", "FixCustomGT2Vol", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;

            }



            // FileShare.None stops other processes from opening the file while its header is
            // rewritten.
            using (FileStream stream = new FileStream(args[0], FileMode.Open, FileAccess.ReadWrite, FileShare.None)) {

                byte[] data = new byte[10];

                stream.Read(data, 0, data.Length);



                // Only the first eight bytes are compared; the count bytes are ignored here.
                bool isValid = Encoding.ASCII.GetString(data).Substring(0, 8) == "GTFS\0\0\0\0";



                if (!isValid) {

                    MessageBox.Show($"{Path.GetFileName(args[0])} is not a valid GT2 VOL File", "FixCustomGT2Vol", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return;

                }



                ushort count = BitConverter.ToUInt16(data, 8);

                // The ushort wraps on overflow, so 10 becomes 12, but 65535 becomes 1.
                count += 2; // one for the first two bytes [0, 0] and one to fit in our file.

                Buffer.BlockCopy(BitConverter.GetBytes(count), 0, data, 8, 2);



                // Rewrite the data with the new count;

                stream.Seek(0, SeekOrigin.Begin);

                // All ten bytes go back, but only bytes 8–9 differ from what was read.
                stream.Write(data, 0, data.Length);

            }



            // Runs only after the stream is disposed, so the write has been flushed.
            MessageBox.Show("All fixed!", "FixCustomGT2Vol", MessageBoxButtons.OK, MessageBoxIcon.Information);

        }

    }

}
