// Stand-in for a public NTP time server (pool.ntp.org): a small UDP server on 127.0.0.1 that answers NTP client requests with this machine's clock.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Servers
{
	public class NtpServer
	{
		static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		UdpClient socket;
		Thread thread;

		public int Port { get; private set; }

		// Listens on 127.0.0.1 at the port (0 = any free port); returns the port.
		public int Start(int port)
		{
			if (socket != null)
			{
				throw new InvalidOperationException("The NTP server is already running.");
			}
			socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
			Port = ((IPEndPoint)socket.Client.LocalEndPoint).Port;
			UdpClient listening = socket;
			thread = new Thread(() => Serve(listening));
			thread.IsBackground = true;
			thread.Name = "NtpServer";
			thread.Start();
			return Port;
		}

		public void Stop()
		{
			if (socket == null)
			{
				return;
			}
			socket.Close();
			thread.Join(2000);
			socket = null;
			thread = null;
		}

		static void Serve(UdpClient listening)
		{
			while (true)
			{
				IPEndPoint client = new IPEndPoint(IPAddress.Any, 0);
				byte[] request;
				try
				{
					request = listening.Receive(ref client);
				}
				catch (SocketException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				DateTime received = DateTime.UtcNow;
				// Only client requests (mode 3) of the full 48-byte size are answered.
				if (request.Length < 48 || (request[0] & 0x07) != 3)
				{
					continue;
				}
				byte[] reply = Reply(request, received);
				try
				{
					listening.Send(reply, reply.Length, client);
				}
				catch (SocketException)
				{
				}
				catch (ObjectDisposedException)
				{
					return;
				}
			}
		}

		// Server mode (4), stratum 1 with the reference "LOCL"; the originate time is the
		// client's transmit time; receive and transmit times are this machine's clock.
		static byte[] Reply(byte[] request, DateTime received)
		{
			byte[] reply = new byte[48];
			int version = (request[0] >> 3) & 0x07;
			reply[0] = (byte)((version << 3) | 4);
			reply[1] = 1;
			reply[2] = request[2];
			reply[3] = 0xEC;
			reply[12] = (byte)'L';
			reply[13] = (byte)'O';
			reply[14] = (byte)'C';
			reply[15] = (byte)'L';
			WriteTime(reply, 16, received);
			Array.Copy(request, 40, reply, 24, 8);
			WriteTime(reply, 32, received);
			WriteTime(reply, 40, DateTime.UtcNow);
			return reply;
		}

		// 32-bit big-endian seconds since 1900, then a 32-bit fraction of a second.
		static void WriteTime(byte[] data, int offset, DateTime utc)
		{
			long ticks = (utc - Epoch).Ticks;
			ulong seconds = (ulong)(ticks / TimeSpan.TicksPerSecond);
			ulong fraction = (ulong)(ticks % TimeSpan.TicksPerSecond) * 0x100000000UL / (ulong)TimeSpan.TicksPerSecond;
			for (int i = 3; i >= 0; i--)
			{
				data[offset + i] = (byte)(seconds & 0xFF);
				seconds >>= 8;
				data[offset + 4 + i] = (byte)(fraction & 0xFF);
				fraction >>= 8;
			}
		}
	}
}
