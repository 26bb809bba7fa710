/*
 * Keeps one running copy of the program per session. TryAcquireLock requests a named system-wide
 * lock. KillDuplicateInstances finds processes whose name equals that same string and kills each
 * one in the current session except the current process, leaving other sessions alone.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Utilities.Locking;
using System.Diagnostics;
using log4net;

internal static class SingleInstanceGuard
{
    private static readonly ILog L = LogManager.GetLogger(StringResolver.Resolve(-135347595));

    public static bool TryAcquireLock()
    {
        var mutex = new SystemWideLock()
        {
            Name = StringResolver.Resolve(-135347624)
        };

        return mutex.Acquire();
    }

    public static void KillDuplicateInstances()
    {
        int currentProcessID;
        int? currentSessionId;
        List<Process> all = new List<Process>();

        try
        {
            all.AddRange(Process.GetProcessesByName(StringResolver.Resolve(-135347624)));
        }
        catch (Exception e)
        {
            throw new ApplicationException(StringResolver.Resolve(-135347650), e);
        }

        Process currentProcess = Process.GetCurrentProcess();
        currentProcessID = currentProcess.Id;
        currentSessionId = GetSessionId(currentProcess);

        L.Debug(String.Format(StringResolver.Resolve(-135347696), currentProcessID, currentSessionId, StringResolver.Resolve(-135347624)));

        foreach (Process p in all)
        {
            int currentPID = p.Id;
            int? sessionId = GetSessionId(p);

            if (currentPID != currentProcessID)
            {
                // Ids 1 and 2 differ, so that process is skipped. When both reads failed, null
                // equals null, and the process is treated as same-session and killed.
                if (currentSessionId != sessionId)
                {
                    L.Debug(String.Format(StringResolver.Resolve(-135347287), currentPID, sessionId));
                    continue;
                }

                try
                {
                    L.Info(String.Format(StringResolver.Resolve(-135347346), currentPID, sessionId));
                    p.Kill();
                }
                catch (Exception e)
                {
                    // One failed kill throws and ends the loop, so processes later in the list are
                    // not attempted.
                    throw new ApplicationException(String.Format(StringResolver.Resolve(-135347366), p.Id), e);
                }
            }
        }
    }

    private static int? GetSessionId(Process p)
    {
        try
        {
            return p.SessionId;
        }
        catch (Exception e)
        {
            L.Debug(String.Format(StringResolver.Resolve(-135347406), p.Id), e);
            return null;
        }
    }
}
