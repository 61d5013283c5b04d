// Stand-in for the vendor's PeerMedia engine and the receiver it talks to: the commands, which
// the receiver whose address is the record's runs and answers.
using System.Collections.Generic;
using System.Threading;

namespace PeerMedia
{
    public class CommandManagerManaged
    {
        /// <summary>
        /// Calls handler(reply, parameters) on a background thread.
        /// </summary>
        public void IssueAuthorizedCommand(BelongingsRecordManaged record, string commandName, Dictionary<string, object> parameters, CommandHandler handler)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                Dictionary<string, object> reply = Run(record, commandName, parameters);
                Log.Write("Command " + commandName + " " + Log.Format(parameters) + " -> " + Log.Format(reply));
                handler(reply, parameters);
            });
        }

        private static Dictionary<string, object> Run(BelongingsRecordManaged record, string commandName, Dictionary<string, object> parameters)
        {
            Dictionary<string, object> reply = new Dictionary<string, object>();
            Receiver receiver = record == null ? null : Receiver.Find(record.m_Address);
            if (receiver == null)
            {
                reply["ErrorCode"] = 1;
                return reply;
            }
            switch (commandName)
            {
                case "CheckLoginCode":
                    if (record.m_Password == receiver.LoginCode)
                    {
                        reply["Login"] = 1;
                    }
                    else
                    {
                        reply["ErrorCode"] = 1;
                    }
                    break;
                case "GetAudioMute":
                    reply["Mute"] = receiver.Mute;
                    break;
                case "GetAudioVolume":
                    reply["Volume"] = receiver.Volume;
                    break;
                case "GetOutputType":
                    reply["Type"] = receiver.OutputType;
                    break;
                case "GetResolution":
                    reply["Res"] = receiver.Res;
                    break;
                case "GetRadioBand":
                    reply["RadioBand"] = receiver.RadioBand;
                    break;
                case "SetAudioMute":
                    receiver.Mute = (int)parameters["Index"];
                    break;
                case "SetAudioVolume":
                    receiver.Volume = (int)parameters["Index"];
                    break;
                case "SetResolution":
                    receiver.Res = (int)parameters["Index"];
                    break;
                case "SetAspectRatio":
                    receiver.AspectRatio = (int)parameters["Index"];
                    break;
                case "PMS_Command_Cal_Statistics":
                    receiver.CalStatistics = (bool)parameters["Cal_Statistics"];
                    break;
                default:
                    reply["ErrorCode"] = 1;
                    break;
            }
            return reply;
        }
    }
}
