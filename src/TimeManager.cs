/*
 * Keeps an estimate of network time, fed by a thread that polls NTP and advanced by the device
 * uptime counter. The polling thread writes the last server time and the uptime of that poll under
 * a lock, and readers add the uptime elapsed since then. GetServerTime also stores each estimate
 * with its uptime in player data, so it can go on extrapolating from that pair when no fresh poll
 * exists. When uptime has gone backwards, as after a restart, it returns DateTime.MinValue
 * instead. GetServerOrDeviceTime falls back to the device clock.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Networking;

public class TimeManager
{
    private DateTime _lastServerTime;
	private bool _timeInitialized;
    /// <summary>
    /// Uptime in milliseconds at the last successful poll, paired with _lastServerTime.
    /// </summary>
    private long _lastSuccessfulNetworkTimePoll;

    private GameManager _gman;
    private Thread _ntpThread;
    private System.Object _lock = new System.Object();

    public TimeManager(GameManager gman)
    {
        Debug.Log("TimeManager created");
        _gman = gman;
        // Polling starts as soon as the manager is constructed, and Destroy aborts the thread.
        _ntpThread = new Thread(PollTimeServer);
        _ntpThread.Start();
    }

    public void Destroy()
    {
        _ntpThread.Abort();
    }

    public DateTime GetRawServerTime()
    {
        DateTime networkTime = DateTime.MinValue;

        long currentTickCount = GetUptimeInMillis();
        // A current uptime below the poll mark means the counter wrapped or reset, so no estimate
        // is given.
        if (_lastSuccessfulNetworkTimePoll > currentTickCount)
        {
            return DateTime.MinValue;
        }

        if (_lastServerTime.Equals(DateTime.MinValue) == true)
        {
            return DateTime.MinValue;
        }

        lock (_lock)
        {
            // For example, a server time of 12:00:00 taken at uptime 5,000 ms and read at 65,000
            // ms gives 12:01:00.
            networkTime = _lastServerTime.AddMilliseconds(currentTickCount - _lastSuccessfulNetworkTimePoll);
        }

        return networkTime;
    }

    public DateTime GetServerTime()
    {
        // Current time offset from network time
        DateTime networkTime = DateTime.MinValue;

        long currentTickCount = GetUptimeInMillis();
        if (_lastServerTime.Equals(DateTime.MinValue) == false && _lastSuccessfulNetworkTimePoll <= currentTickCount) //network reference exists, uptime not wrapped since
        {
            lock (_lock)
            {
                networkTime = _lastServerTime.AddMilliseconds(currentTickCount - _lastSuccessfulNetworkTimePoll);
            }
            _gman.PlayerData.networkDateTimeReference = networkTime;
            _gman.PlayerData.processorTimeReference = currentTickCount;

            return networkTime;
        }

        //If this is not the first time try to retrieve the cached network reference
        if (_gman.PlayerData.networkDateTimeReference == DateTime.MinValue
            || _gman.PlayerData.processorTimeReference > currentTickCount) //check if device restarted
        {
            Debug.Log("NTP manager: Device restarted, time reference lost");
            return DateTime.MinValue;
        }

        // Extrapolates from the stored pair and saves the result back, so the reference moves
        // forward with each call.
        networkTime = _gman.PlayerData.networkDateTimeReference.AddMilliseconds(currentTickCount - _gman.PlayerData.processorTimeReference);
        _gman.PlayerData.networkDateTimeReference = networkTime;
        _gman.PlayerData.processorTimeReference = currentTickCount;
        return networkTime;
    }

    public bool HasInternetConnectivity()
    {
        // Online while the time server answered one of the last polls; polls repeat every minute.
        return !_lastServerTime.Equals(DateTime.MinValue) && GetUptimeInMillis() - _lastSuccessfulNetworkTimePoll < 120000;
    }

    public DateTime GetServerOrDeviceTime()
    {
        DateTime serverTime = GetServerTime();
        if (serverTime.Equals(DateTime.MinValue))
        {
            serverTime = DateTime.Now;
        }
        return serverTime;
    }

    private void PollTimeServer()
    {
        while (true)
        {
            DateTime networkTime = NtpClient.GetNetworkTime();
            if (networkTime.Equals(DateTime.MinValue) == false)
            {
                // The uptime mark and the server time change together under the lock, so a reader
                // never pairs one with the other's previous value.
                lock (_lock)
                {
                    _lastSuccessfulNetworkTimePoll = GetUptimeInMillis();
                    _lastServerTime = networkTime;
                }

                System.Threading.Thread.Sleep(60000);
            }
            else
            {
                // ntp unsuccessful, wait and try again faster than a regular poll
                System.Threading.Thread.Sleep(3000);
            }
        }
    }

    /// <summary>
    /// Subtracts the local UTC offset, then a fixed eight hours, with no daylight-saving shift;
    /// 10:00 local at UTC+2 becomes 00:00. MinValue passes through unchanged.
    /// </summary>
    public static DateTime networkTimeToPst(DateTime networkTime)
    {
        if (networkTime.Equals(DateTime.MinValue))
        {
            return networkTime;
        }

        TimeSpan timeDiff = System.TimeZone.CurrentTimeZone.GetUtcOffset(networkTime);
        DateTime universalTime = networkTime - timeDiff;
        DateTime pstTime = universalTime - TimeSpan.FromHours(8);

        return pstTime;
    }

    private long GetUptimeInMillis()
    {
        // Masking the sign bit keeps uptime non-negative. When TickCount wraps, the value drops,
        // and the comparisons above treat that as a lost reference.
        return Environment.TickCount & int.MaxValue;
    }
}
