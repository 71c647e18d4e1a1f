// Stand-in for the connection-manager service (a Windows service that commands the modem, GPS and
// network devices): it is NOT the real service and drives no device. It listens on TCP, reads the
// client's XML requests with the project's own message classes (PelsaTor.Presentation), answers each
// one with an <SMApplicationMessage> that echoes TypeId, ClientID and CommandToken and carries a
// <result code>, keeps what it is sent (ServiceState) and returns it on later reads.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.ServiceStandIn
{
    public class ServiceHost
    {
        private static readonly string[] EndTags = { "</SMApplicationRequest>", "</SMApplicationMessage>" };
        private readonly TcpListener _listener;
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private Thread _acceptThread;

        public ServiceHost(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            State = new ServiceState();
            State.Send = Notify;
        }

        public ServiceState State { get; private set; }

        /// <summary>Every request as it was read, in order (TypeId and key).</summary>
        public List<string> Log { get; } = new List<string>();

        /// <summary>Prints each request it reads.</summary>
        public bool Verbose { get; set; }

        public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        public void Start()
        {
            _listener.Start();
            _acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "ServiceStandIn.Accept" };
            _acceptThread.Start();
        }

        public void Stop()
        {
            _listener.Stop();
            lock (_clients)
            {
                foreach (TcpClient client in _clients)
                    client.Close();
                _clients.Clear();
            }
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    lock (_clients)
                        _clients.Add(client);
                    new Thread(() => ReadLoop(client)) { IsBackground = true, Name = "ServiceStandIn.Client" }.Start();
                }
            }
            catch (SocketException)
            {
                // listener stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void ReadLoop(TcpClient client)
        {
            StringBuilder pending = new StringBuilder();
            byte[] buffer = new byte[8192];
            try
            {
                NetworkStream stream = client.GetStream();
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // The client pads each message with NULs and sends a single NUL as a keep-alive.
                    pending.Append(Encoding.UTF8.GetString(buffer, 0, read).Replace("\0", string.Empty));
                    string message;
                    while ((message = CutMessage(pending)) != null)
                    {
                        SMApplicationMessage reply = Handle(message);
                        if (reply != null)
                            Send(client, reply);
                    }
                }
            }
            catch (Exception e)
            {
                if (!(e is System.IO.IOException || e is ObjectDisposedException || e is InvalidOperationException))
                    Console.Error.WriteLine(e);
            }
            lock (_clients)
                _clients.Remove(client);
            client.Close();
        }

        // Takes the first complete message (ending in either closing root tag) off the front of the text.
        private static string CutMessage(StringBuilder pending)
        {
            string text = pending.ToString();
            int end = -1;
            string endTag = null;
            foreach (string tag in EndTags)
            {
                int index = text.IndexOf(tag, StringComparison.Ordinal);
                if (index >= 0 && (end < 0 || index < end))
                {
                    end = index;
                    endTag = tag;
                }
            }
            if (end < 0)
                return null;
            pending.Remove(0, end + endTag.Length);
            return text.Substring(0, end + endTag.Length);
        }

        private SMApplicationMessage Handle(string text)
        {
            Type type = text.Contains("<SMApplicationRequest") ? typeof(SMApplicationRequest) : typeof(SMApplicationMessage);
            SMApplicationMessage request;
            if (!XmlData.Deserialize(Encoding.UTF8.GetBytes(text), type, out request) || request == null)
            {
                Console.Error.WriteLine("Unreadable request: " + text);
                return null;
            }
            SMApplicationRequest keyed = request as SMApplicationRequest;
            string entry = request.TypeId + (keyed != null ? " [" + keyed.Key + "]" : string.Empty);
            lock (Log)
                Log.Add(entry);
            if (Verbose)
                Console.WriteLine(entry);

            SMApplicationMessage reply = new SMApplicationMessage
            {
                TypeId = request.TypeId,
                ClientID = request.ClientID,
                CommandToken = request.CommandToken,
                Timestamp = DateTime.Now
            };
            int code;
            List<SMApplicationMessage> notifications;
            lock (State)
            {
                code = State.Process(request, keyed != null ? keyed.Key : null, reply.Params, out notifications);
                // Like the service, a refused request leaves an Error record (StatusRecord.StatusTypes.Error) in the status log.
                if (code != ServiceState.Ok)
                    State.AppendStatus(new LogStatus { StatusType = 10, Details = entry + " failed with code " + code });
            }
            // The client takes a reply whose text is "OK" as done; any other code goes back as its text.
            reply.Result = new ResponseResult { code = code, value = code == ServiceState.Ok ? "OK" : code.ToString() };
            // The client handles each message it reads on a pool thread, so notifications go out spaced
            // apart, after the reply, in the order the state changed.
            if (notifications != null && notifications.Count > 0)
                ThreadPool.QueueUserWorkItem(delegate { foreach (SMApplicationMessage n in notifications) { Thread.Sleep(50); Notify(n); } });
            return reply;
        }

        /// <summary>Sends an unsolicited notification (no CommandToken) to every connected client.</summary>
        public void Notify(SMApplicationMessage message)
        {
            message.Timestamp = DateTime.Now;
            TcpClient[] clients;
            lock (_clients)
                clients = _clients.ToArray();
            foreach (TcpClient client in clients)
                Send(client, message);
        }

        private static void Send(TcpClient client, SMApplicationMessage message)
        {
            byte[] buffer;
            if (!XmlData.Serialize(message, out buffer))
                return;
            int length = Array.IndexOf(buffer, (byte)0);
            try
            {
                lock (client)
                    client.GetStream().Write(buffer, 0, length < 0 ? buffer.Length : length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Send failed: " + e.Message);
            }
        }
    }
}
