// Stands in for the SmartFox battle server: one connected client, its login and its place in a room.
using System;
using System.Net.Sockets;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public class SfsSession
    {
        private readonly TcpClient mSocket;
        private readonly NetworkStream mStream;
        private readonly object mSendLock = new object();

        public SfsSession(int id, TcpClient socket)
        {
            Id = id;
            mSocket = socket;
            mStream = socket.GetStream();
        }

        public int Id { get; private set; }
        public NetworkStream Stream { get { return mStream; } }
        public bool LoggedIn { get; set; }
        public string Name { get; set; }
        public long Uid { get; set; }
        public SfsRoom Room { get; set; }
        /// <summary>The lobby's map slot the player joined from.</summary>
        public int Pos { get; set; }
        /// <summary>This player's member id in its room.</summary>
        public int Slot { get; set; }

        // A client that can't be written to is closed; its reader then ends the session.
        public void Send(string cmd, ISFSObject param)
        {
            try
            {
                lock (mSendLock)
                    PacketIO.Write(mStream, cmd, param);
            }
            catch (Exception)
            {
                Close();
            }
        }

        public void Close()
        {
            mSocket.Close();
        }
    }
}
