// Stand-in for the vendor's PeerMedia engine and the receiver it talks to: the receivers, listed
// in Receivers.txt in the program's folder, one a line: Name;Address;LoginCode;Features;OutputType;Jid.
using System;
using System.Collections.Generic;
using System.IO;

namespace PeerMedia
{
    internal class Receiver
    {
        private static readonly Dictionary<string, Receiver> known = new Dictionary<string, Receiver>();

        public string Name;
        public string Address;
        public string LoginCode;
        public uint Features;
        public int OutputType;
        public string Jid;
        public int Mute = 0;
        public int Volume = 15;
        public int Res = 6;
        public int RadioBand = 2;
        public int AspectRatio = 4;
        public bool CalStatistics;

        /// <summary>
        /// Reads the file anew on each call. A receiver keeps its state under its address.
        /// </summary>
        public static List<Receiver> List()
        {
            List<Receiver> list = new List<Receiver>();
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Receivers.txt");
            if (!File.Exists(path))
            {
                return list;
            }
            lock (known)
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] fields = line.Split(';');
                    if (line.TrimStart().StartsWith("#") || fields.Length < 3)
                    {
                        continue;
                    }
                    string address = fields[1].Trim();
                    Receiver receiver;
                    if (!known.TryGetValue(address, out receiver))
                    {
                        receiver = new Receiver();
                        receiver.Address = address;
                        known[address] = receiver;
                    }
                    receiver.Name = fields[0].Trim();
                    receiver.LoginCode = fields[2].Trim();
                    if (fields.Length < 4 || !uint.TryParse(fields[3], out receiver.Features))
                    {
                        receiver.Features = 7;
                    }
                    if (fields.Length < 5 || !int.TryParse(fields[4], out receiver.OutputType))
                    {
                        receiver.OutputType = 1;
                    }
                    receiver.Jid = fields.Length < 6 || fields[5].Trim() == "" ? null : fields[5].Trim();
                    list.Add(receiver);
                }
            }
            return list;
        }

        public static Receiver Find(string address)
        {
            return List().Find(delegate(Receiver receiver) { return receiver.Address == address; });
        }
    }
}
