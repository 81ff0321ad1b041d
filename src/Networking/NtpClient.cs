using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace Networking {
	/// <summary>
	/// NtpClient connects to an NTP time server and gets the current time, converted to local time
	/// </summary>
	public class NtpClient
	{
		/// <summary>
		/// Get the NTP time from the server of the NTP_SERVER setting (the public NTP pool by default); returns DateTime.MinValue if it cannot be reached.
		/// </summary>
		/// <returns>The current local time, or DateTime.MinValue on failure.</returns>
		public static DateTime GetNetworkTime() {
			try
			{
				return GetNetworkTime(Environment.GetEnvironmentVariable("NTP_SERVER") ?? "pool.ntp.org");
			}
			catch (Exception)
			{
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Gets the NTP time from the specified NTP time server.
		/// </summary>
		/// <param name="ntpServer">The NTP server to connect to.</param>
		/// <exception cref="ArgumentException">The server address could not be resolved</exception>
		/// <returns>
		/// The current local time.
		/// </returns>
		public static DateTime GetNetworkTime(string ntpServer)
		{
			var addresses = Dns.GetHostEntry(ntpServer).AddressList;
			if (addresses == null || addresses.Length == 0) throw new ArgumentException("Could not resolve ip address from '" + ntpServer + "'.", "ntpServer");

			// Only the first resolved address is tried, on the port of the NTP_PORT setting (the standard 123 by default).
			var ipEndPoint = new IPEndPoint(addresses[0], int.Parse(Environment.GetEnvironmentVariable("NTP_PORT") ?? "123"));
			return GetNetworkTime(ipEndPoint);
		}

		public static DateTime GetNetworkTime(IPEndPoint ep){
			var socket = new Socket(ep.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
			// Receive throws SocketException after 1000 ms without a reply; only the parameterless
			// overload catches it and returns DateTime.MinValue. The socket is closed either way.
			socket.ReceiveTimeout = 1000;
			socket.SendTimeout = 1000;

			var ntpData = new byte[48];
			ntpData[0] = 0x1B; //LeapIndicator = 0 (no warning), VersionNum = 3 (IPv4 only), Mode = 3 (Client Mode)

			for (int i = 1; i < 48; i++)
				ntpData[i] = 0;

			try
			{
				socket.Connect(ep);
				socket.Send(ntpData);
				socket.Receive(ntpData);
			}
			finally
			{
				socket.Close();
			}

			// Bytes 40 to 47 hold the server's transmit timestamp: 32-bit big-endian whole
			// seconds, then a 32-bit fraction of a second.
			byte offsetTransmitTime = 40;
			ulong intPart = 0;
			ulong fractPart = 0;

			for (int i = 0; i <= 3; i++)
				intPart = 256 * intPart + ntpData[offsetTransmitTime+i];
	   
			for (int i = 4; i <= 7; i++)
				fractPart = 256 * fractPart + ntpData[offsetTransmitTime+i];
	   
			// The fraction is in units of 1/2^32 seconds, e.g. fractPart 0x80000000 adds 500 ms.
			ulong milliseconds = (intPart * 1000 + (fractPart * 1000) / 0x100000000L);

		   TimeSpan timeSpan = TimeSpan.FromTicks((long)milliseconds*TimeSpan.TicksPerMillisecond);
		   // NTP seconds count from the start of 1900 in UTC; adding the local offset for that
		   // instant gives local time.
		   DateTime networkDateTime = (new DateTime(1900,1,1)).Add(timeSpan);
		   TimeSpan utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(networkDateTime);
		   DateTime localDateTime = networkDateTime + utcOffset;

		   return localDateTime;
		}
	}
}
