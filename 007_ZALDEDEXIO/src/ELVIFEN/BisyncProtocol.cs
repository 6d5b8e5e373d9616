using System;
using System.IO;

namespace ZALDEDEX.IO.ELVIFEN
{
    public class BisyncProtocol : IProtocol
    {
        private const int MaxMissingDLE = 8;
        private const byte STX = (byte)'\x02';
        private const byte ETX = (byte)'\x03';
        private const byte ACK = (byte)'\x06';
        private const byte DLE = (byte)'\x10';
        private const byte NAK = (byte)'\x15';
        private const byte WAK = (byte)'\x3F';

        public void Send(Link conn, byte[] data)
        {
            var buffer = new byte[data.Length + 5];
            var len = data.Length;
            buffer[0] = DLE;
            buffer[1] = STX;
            buffer[len + 2] = DLE;
            buffer[len + 3] = ETX;
            buffer[len + 4] = (byte)'\x13';
            for (   int i = 2; i < len + 2; i++)
                buffer[len + 4] ^= buffer[i] = data[i - 2];

            conn.Send(buffer);

            if (buffer[2] == 'v')
                return;

            var b = conn.ReceiveByte();
            switch (b)
            {
                case ACK: return;
                case NAK: throw new IOException("BiSync: got NAK");
            }
            int r;
            do
                r = conn.ReceiveByte();
            while (r != DLE);

            conn.ReceiveByte();
            conn.ReceiveByte();

            throw new IOException("BiSync: expected ACK, got " + b);

        }

        public int Receive(Link conn, byte[] data)
        {
            byte bcc = (byte)'\x13';
            var l = 0;

            var retry = 0;
            while (conn.ReceiveByte() != DLE)
                if (retry++ >= MaxMissingDLE)
                    throw new IOException("DLE expected");

            if (conn.ReceiveByte() != STX)
                throw new IOException("STX expected");

            var b = (byte)conn.ReceiveByte();
            while (b != DLE)
            {
                bcc ^= data[l++] = b;
                if (l >= data.Length)
                    throw new IOException("Buffer overrun");
                b = (byte)conn.ReceiveByte();
            }

            if (conn.ReceiveByte() != ETX)
                throw new IOException("ETX expected");

            if (conn.ReceiveByte() != bcc)
                throw new IOException("BCC Error");

            return l;
        }

    }
}
