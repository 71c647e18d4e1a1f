// Stand-in for the connection-manager service: the state it keeps in memory (see ServiceHost.cs).
// It starts from a plain initial state and changes only by what the client sends.
using System;
using System.Collections.Generic;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.ServiceStandIn
{
    public partial class ServiceState
    {
        public const int Ok = 0;
        public const int Failed = 1;

        /// <summary>Settings objects by type name (the key of GetSettings).</summary>
        public readonly Dictionary<string, ParamClass> Settings = new Dictionary<string, ParamClass>(StringComparer.OrdinalIgnoreCase);

        public ServiceState()
        {
            Settings["ProgramSettings"] = new ProgramSettings
            {
                ShowTrayIcon = true, BroadbandSupport = true, GpsSupport = true, WifiSupport = true,
                EthernetSupport = true, DialupSupport = true, ShowGpsInformationTipOnGpsTab = true
            };
            Settings["BroadbandSettings"] = new BroadbandSettings();
        }

        /// <summary>What GetActivationInfo returns and SetActivationInfo replaces.</summary>
        public BroadbandActivationInfo Activation = new BroadbandActivationInfo { ProviderXml = "default" };

        public ProgramSettings Program { get { return (ProgramSettings)Settings["ProgramSettings"]; } }

        /// <summary>
        /// Answers one request: fills the reply's Params, returns the result code and the
        /// notifications that the change sends to the clients.
        /// </summary>
        public int Process(SMApplicationMessage request, string key, List<ParamClass> reply, out List<SMApplicationMessage> notifications)
        {
            notifications = null;
            switch (request.TypeId)
            {
                case "GetPrimaryProfileImsi":
                    return Ok;
                case "GetSettings":
                    ParamClass settings;
                    if (key != null && Settings.TryGetValue(key, out settings))
                        reply.Add((ParamClass)settings.Clone());
                    return Ok;
                case "SetSettings":
                    foreach (ParamClass param in request.Params)
                        Settings[param.GetType().Name] = (ParamClass)param.Clone();
                    return Ok;
                case "GetActivationInfo":
                    reply.Add((ParamClass)Activation.Clone());
                    return Ok;
                case "SetActivationInfo":
                    Activation = (BroadbandActivationInfo)request.Params[0].Clone();
                    return Ok;
                default:
                    int code;
                    notifications = new List<SMApplicationMessage>();
                    if (ProcessJob(request, key, reply, notifications, out code))
                        return code;
                    return ProcessPoundPound(request, key, reply, ref notifications);
            }
        }

        /// <summary>A notification message: a MessageType name as TypeId and no CommandToken.</summary>
        public static SMApplicationMessage Notification(MessageType type, ParamClass param, SMApplicationNotification notification)
        {
            return Notification(type.ToString(), param, notification);
        }

        /// <summary>The same with the TypeId spelled as the client compares it (a MessageType member that has several names).</summary>
        public static SMApplicationMessage Notification(string typeId, ParamClass param, SMApplicationNotification notification)
        {
            SMApplicationMessage message = new SMApplicationMessage { TypeId = typeId, Notification = notification };
            if (param != null)
                message.Params.Add(param);
            message.Result = new ResponseResult();
            return message;
        }
    }
}
