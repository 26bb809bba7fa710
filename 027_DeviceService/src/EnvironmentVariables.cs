/*
 * Sets an environment variable for a chosen target, either on the calling thread, where any
 * exception reaches the caller, or on a new thread, where a failure is only logged.
 */
using log4net;
using System;
using System.Threading;

public sealed class EnvironmentVariables
{
    static readonly ILog L = LogManager.GetLogger(StringResolver.Resolve(-135335574));

    public static void SetVariable(string variable, string value, EnvironmentVariableTarget target, bool async)
    {
        if (async)
        {
            void threadFunc()
            {
                try
                {
                    Environment.SetEnvironmentVariable(variable, value, target);
                }
                catch (Exception e)
                {
                    L.Error(StringResolver.Resolve(-135335497) + variable + StringResolver.Resolve(-135337146), e);
                }
            }
            // The thread is neither joined nor tracked, so the call returns before the value is
            // written. Threads are foreground by default, so this one keeps the process alive
            // until it ends.
            new Thread(threadFunc).Start();
        }
        else
        {
            Environment.SetEnvironmentVariable(variable, value, target);
        }
    }
}
