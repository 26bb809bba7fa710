/*
 * Serves sign tasks over one connection at a time, using a fixed set of handlers that each answer
 * commands from a peer on their own background thread. StartAll starts every idle handler. A
 * handler's Run fetches its task data, marks itself Running and stops the other handlers. It then
 * loops: it receives a message, answers it through HandleRequest and sends a response, until a
 * finish command or a refused acceptance ends the loop. When the loop ends or fails, all handlers
 * are stopped and started again so they wait for the next task. State and result value are guarded
 * by one shared lock, and each state change is reported through the registered callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using log4net;
using Newtonsoft.Json;
using quateza.client.Classes.Sop.ServiceTypes;

internal abstract partial class SignTaskHandler
{
    /// <summary>
    /// Longest wait, in milliseconds, for the user to accept or reject a request; 30 * 1000 is 30
    /// seconds.
    /// </summary>
    private const int DefaultTimeout = 30 * 1000;

    /// <summary>
    /// Command codes carried in SignTaskMessage.Command; replies always use CommandResponse.
    /// </summary>
    private const int CommandAcceptRequest = 0;
    private const int CommandFinish = 1;
    private const int CommandGetSignTaskDescription = 2;
    private const int CommandSetSignTaskResult = 3;
    private const int CommandCancelTask = 4;
    private const int CommandResponse = 5;

    /// <summary>
    /// Filled once in the static constructor with one local handler and one Bluetooth handler; the
    /// static start and stop methods walk this list.
    /// </summary>
    private static readonly List<SignTaskHandler> Handlers;
    /// <summary>
    /// One lock shared by all handlers, so GetCurrentStatus reads the state and result value of all
    /// of them consistently.
    /// </summary>
    private static readonly object stateLock;

    /// <summary>
    /// Static, so it holds the argument of the latest accept request on any handler that requires
    /// acceptance.
    /// </summary>
    public static string CurrentData;
    protected readonly ILog logger;

    private bool requiresAcceptance;
    private bool hasBeenCanceled;

    /// <summary>
    /// Volatile because SetAcceptance writes it from another thread while the worker thread polls
    /// it in HandleRequest.
    /// </summary>
    private volatile SignatureState acceptanceState;

    private HandlerState state;
    private string resultValue;

    private ISignTaskCallbacks callbacks;

    private string description;

    protected abstract void Cancel();

    protected abstract void Prepare();

    protected abstract string GetTaskData();

    protected abstract SignTaskMessage ReceiveMessage();

    protected abstract void SendMessage(SignTaskMessage message);

    protected abstract bool RequiresAcceptance();

    static SignTaskHandler()
    {
        stateLock = new object();
        Handlers = new List<SignTaskHandler>()
        {
            new LocalSignTaskHandler(),
            new BluetoothServerConnection()
        };
    }

    /// <summary>
    /// Tokens the user has already accepted on this handler; a repeated token is accepted without
    /// asking again, compared case-insensitively by IsKnownToken.
    /// </summary>
    private readonly List<string> acceptedTokens = new List<string>();

    protected SignTaskHandler(string loggerName, string description)
    {
        this.logger = LogManager.GetLogger(loggerName);
        this.state = HandlerState.Idle;
        this.resultValue = string.Empty;
        this.SetDescription(description);
    }

    /// <summary>
    /// Handlers that are not Idle are skipped, so a running task is left alone. A null callback
    /// argument keeps each handler's earlier callbacks, which is how the restarts in Run work.
    /// </summary>
    public static void StartAll(string token, ISignTaskCallbacks handler, bool startMonitor)
    {
        foreach (SignTaskHandler item in Handlers)
        {
            if (item.GetState() == HandlerState.Idle)
            {
                item.Start(token, handler);
            }
        }

        if (startMonitor)
        {
            RadioStateMonitor.Start();
        }
    }

    public static void SetAllAcceptance(bool accepted)
    {
        foreach (SignTaskHandler item in Handlers)
        {
            item.SetAcceptance(accepted);
        }
    }

    public static void StopAll(string reason, bool stopMonitor)
    {
        StopAll(reason, null, stopMonitor);
    }

    /// <summary>
    /// The except handler lets the handler that has just taken a task stop its peers without
    /// stopping itself.
    /// </summary>
    public static void StopAll(string reason, SignTaskHandler except, bool stopMonitor)
    {
        if (stopMonitor)
        {
            RadioStateMonitor.Stop();
        }

        foreach (SignTaskHandler item in Handlers)
        {
            if (item != except)
            {
                item.Stop(reason);
            }
        }
    }

    public string GetDescription()
    {
        return this.description;
    }

    private void SetDescription(string value)
    {
        this.description = value;
    }

    public void SetAcceptance(bool accepted)
    {
        this.acceptanceState = accepted ? SignatureState.Accepted : SignatureState.Rejected;
    }

    /// <summary>
    /// Reports the first Running handler, with its result value as the value and its description as
    /// the message; when none is running, success is false and both strings are empty.
    /// </summary>
    public static TaskStatusInfo GetCurrentStatus()
    {
        lock (stateLock)
        {
            foreach (SignTaskHandler handler in Handlers.Where(h => h.GetState() == HandlerState.Running))
            {
                TaskStatusInfo result = new TaskStatusInfo();
                result.SetSuccess(true);
                result.SetValue(handler.GetResultValue());
                result.SetMessage(handler.GetDescription());

                return result;
            }

            TaskStatusInfo finished = new TaskStatusInfo();
            finished.SetSuccess(false);
            finished.SetValue(string.Empty);
            finished.SetMessage(string.Empty);

            return finished;
        }
    }

    public string GetResultValue()
    {
        lock (stateLock)
        {
            return this.resultValue;
        }
    }

    /// <summary>
    /// Taking stateLock again here is allowed because Monitor locks are reentrant, so SetState can
    /// call this while it holds the lock.
    /// </summary>
    public void SetResultValue(string value)
    {
        lock (stateLock)
        {
            this.resultValue = value ?? string.Empty;
        }
    }

    public HandlerState GetState()
    {
        lock (stateLock)
        {
            return this.state;
        }
    }

    /// <summary>
    /// Setting the same state again does nothing and sends no notification. Any state other than
    /// Running clears the result value, so old task data is not reported. The callbacks are
    /// notified while the lock is held.
    /// </summary>
    public void SetState(HandlerState newState)
    {
        lock (stateLock)
        {
            if (state == newState)
            {
                return;
            }

            state = newState;
            if (state != HandlerState.Running)
            {
                SetResultValue(string.Empty);
            }

            callbacks.NotifyStateChanged();
        }
    }

    /// <summary>
    /// lock(this) keeps Start and Stop of one handler from overlapping.
    /// </summary>
    public void Start(string token, ISignTaskCallbacks handler)
    {
        lock (this)
        {
            // These two checks throw to the caller, because they sit outside the try block below.
            if (GetState() != HandlerState.Idle)
            {
                throw new ApplicationException("Invalid state: Has to be idle");
            }

            // A handler can be started with a null callback argument only if an earlier Start gave
            // it callbacks.
            if (handler == null && callbacks == null)
            {
                throw new ApplicationException("Task handler is null");
            }

            try
            {
                logger.Info("Start handling of signrequest. [Token: " + token + "]");

                callbacks = handler ?? callbacks;

                // Prepare runs before the worker thread starts; if it throws, the handler goes
                // back to Idle and the failure is logged instead of rethrown.
                Prepare();

                Thread worker = new Thread(new ThreadStart(Run)) { IsBackground = true };
                worker.Start();

                SetState(HandlerState.Starting);

                hasBeenCanceled = false;
            }
            catch (Exception e)
            {
                SetState(HandlerState.Idle);
                logger.Warn("Task handling process failed", e);
            }
        }
    }

    public void Stop(string reason)
    {
        lock (this)
        {
            try
            {
                logger.Info(StringResolver.GetString(-378139629) + reason + "]");
                if (GetState() == HandlerState.Idle)
                {
                    return;
                }

                // The flag is set before Cancel, so Run treats an exception that the cancellation
                // raises in the worker as expected.
                hasBeenCanceled = true;
                Cancel();
            }
            catch (Exception e)
            {
                logger.Error(StringResolver.GetString(-378139616), e);
            }
            finally
            {
                // Also runs after the early return or a failing Cancel, so the handler always ends
                // Idle; for a handler that is already Idle it changes nothing.
                SetState(HandlerState.Idle);
            }
        }
    }

    private void EnsureRequestAccepted()
    {
        // Any state other than Accepted, including Unknown while the user has not answered,
        // refuses the command.
        if (acceptanceState != SignatureState.Accepted)
        {
            throw new ApplicationException("Request was not accepted");
        }
    }

    private void Run()
    {
        try
        {
            // Runs on the worker thread started by Start.
            string taskData = GetTaskData();
            requiresAcceptance = RequiresAcceptance();
            // Acceptance is reset for every task; handlers that need no acceptance are treated as
            // accepted at once, so EnsureRequestAccepted passes.
            acceptanceState = requiresAcceptance ? SignatureState.Unknown : SignatureState.Accepted;
            logger.InfoFormat(StringResolver.GetString(-378139409), requiresAcceptance);
            logger.Info(StringResolver.GetString(-378139494) + taskData);

            // Result value and Running state are set under one hold of the lock, so
            // GetCurrentStatus never reports Running without the task data.
            lock (stateLock)
            {
                SetResultValue(taskData);
                SetState(HandlerState.Running);
            }

            // Only one handler serves a task at a time; RadioStateMonitor keeps running because
            // the last argument is false.
            StopAll(StringResolver.GetString(-378139479), this, false);

            bool finish = false;
            while (!finish)
            {
                SignTaskMessage request = ReceiveMessage();
                // Payloads are UTF-8 text; the reply carries the request's Id so the peer can pair
                // it with its request.
                string response = HandleRequest(Encoding.UTF8.GetString(request.Payload), request.Command, out finish);
                SendMessage(new SignTaskMessage()
                {
                    Command = CommandResponse,
                    Payload = Encoding.UTF8.GetBytes(response),
                    Id = request.Id
                });
            }

            // After a normal finish every handler is stopped and restarted with its existing
            // callbacks, ready for the next task.
            StopAll(StringResolver.GetString(-378139472), true);
            StartAll(StringResolver.GetString(-378139472), null, true);
        }
        catch (SignTaskException e)
        {
            logger.Debug("Task handling canceled [Message: " + e.Message, e);
            logger.Info("Task handling canceled [Message: " + e.Message);
            StopAll(StringResolver.GetString(-378138753), true);
            StartAll(StringResolver.GetString(-378138753), null, true);
        }
        catch (Exception e)
        {
            // A failure after Stop has set hasBeenCanceled comes from the cancellation and
            // triggers no restart; any other failure stops and restarts all handlers.
            if (hasBeenCanceled)
            {
                logger.Info("Task handling canceled");
            }
            else
            {
                logger.Error("Task handling process failed", e);
                StopAll("Task handling process failed", true);
                StartAll("Task handling process failed", null, true);
            }
        }
    }

    private bool IsKnownToken(string token)
    {
        return acceptedTokens.Any(t => t.Equals(token, StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// Returns the response text for one command and sets finished when the session should end.
    /// Every exception, including an unknown command, becomes a JSON failure with an error code,
    /// and finished then stays false.
    /// </summary>
    protected string HandleRequest(string argument, int command, out bool finished)
    {
        finished = false;

        try
        {
            switch (command)
            {
                case CommandAcceptRequest:
                    logger.Info(StringResolver.GetString(-378138837) + argument + StringResolver.GetString(-378119045));
                    string token = argument;
                    // When the current result value contains the resolved marker, the token is
                    // extended with the part of the result value before its first colon; for a
                    // result value "abc:def" that part is "abc".
                    if (GetResultValue().Contains(StringResolver.GetString(-378118632)))
                    {
                        token = argument + StringResolver.GetString(-378112835) + GetResultValue().Split(new char[] { ':' })[0] + "]";
                    }

                    if (requiresAcceptance)
                    {
                        CurrentData = argument;
                        // A known token is accepted without prompting; otherwise the callbacks are
                        // told that acceptance is pending, and the user's answer arrives through
                        // SetAcceptance.
                        if (IsKnownToken(token))
                        {
                            logger.Info(StringResolver.GetString(-378138831));
                            acceptanceState = SignatureState.Accepted;
                        }
                        else
                        {
                            callbacks.NotifyAcceptancePending();
                        }

                        DateTime startTime = DateTime.Now;
                        // Polls every 100 ms until the state leaves Unknown or 30 seconds pass; on
                        // timeout the state is still Unknown and counts as not accepted.
                        while (acceptanceState == SignatureState.Unknown && DateTime.Now.Subtract(startTime).TotalMilliseconds < DefaultTimeout)
                        {
                            Thread.Sleep(100);
                        }

                        callbacks.NotifyAcceptanceFinished();
                        // A rejection or a timeout ends the session by setting finished.
                        if (acceptanceState != SignatureState.Accepted)
                        {
                            logger.Info(string.Format(StringResolver.GetString(-378138667), acceptanceState));
                            finished = true;
                            return StringResolver.GetString(-378138640);
                        }

                        logger.Info(StringResolver.GetString(-378138747));
                        if (!IsKnownToken(token))
                        {
                            acceptedTokens.Add(token);
                        }
                    }

                    // The token, possibly extended above, replaces the task data as the result
                    // value that GetCurrentStatus reports.
                    SetResultValue(token);
                    callbacks.NotifyStateChanged();
                    return StringResolver.GetString(-378138707);

                // Ends the loop in Run with an empty successful result.
                case CommandFinish:
                    finished = true;
                    return JsonConvert.SerializeObject(new ResultObject<string>()
                    {
                        Result = string.Empty,
                        Success = true,
                        Error = null,
                    });

                case CommandCancelTask:
                    EnsureRequestAccepted();
                    CancelTaskParameterObject cancelParameters = JsonConvert.DeserializeObject<CancelTaskParameterObject>(argument);
                    callbacks.CancelTask();
                    return JsonConvert.SerializeObject(new ResultObject<string>()
                    {
                        Result = cancelParameters.token,
                        Success = true,
                        Error = null,
                    });

                case CommandGetSignTaskDescription:
                    EnsureRequestAccepted();
                    GetSignTaskParameterObject taskParameters = JsonConvert.DeserializeObject<GetSignTaskParameterObject>(argument);
                    // Starts with a placeholder saying no description is available, with
                    // CreationTicks of -1; it stays that way if the callbacks return no
                    // description value.
                    var result = new ResultObject<TaskDescriptionForClient<SignTaskDescription>>()
                    {
                        Result =
                            new TaskDescriptionForClient<SignTaskDescription>()
                            {
                                HasDescription = false,
                                CreationTicks = -1,
                                Description = null,
                                TaskState = "Task was not available. This should never happen."
                            },
                        Success = true,
                        Error = null
                    };

                    var taskContent = callbacks.GetCurrentDescription();
                    if (taskContent.Value != null)
                    {
                        result.Result.HasDescription = true;
                        // The key of the callbacks' pair is stored as CreationTicks; the
                        // description itself is sent only when the request asks for it with
                        // returnDescription.
                        result.Result.CreationTicks = taskContent.Key;

                        if (taskParameters.returnDescription)
                        {
                            result.Result.Description = taskContent.Value;
                        }
                    }

                    return JsonConvert.SerializeObject(result);

                case CommandSetSignTaskResult:
                    EnsureRequestAccepted();
                    SetSignTaskResultParameterObject resultParameters = JsonConvert.DeserializeObject<SetSignTaskResultParameterObject>(argument);
                    callbacks.SubmitSignResult(resultParameters);
                    return JsonConvert.SerializeObject(new ResultObject<string>()
                    {
                        Result = resultParameters.token,
                        Success = true,
                        Error = null
                    });

                default:
                    throw new ApplicationException(String.Format("Subject(command) '{0}' not recognized", command));
            }
        }
        catch (Exception e)
        {
            logger.Error("Failed to handle incoming request", e);

            // Default error code, replaced by the code of a ServiceException when that is what was
            // thrown.
            string errorCode = StringResolver.GetString(-378139014);
            ServiceException serviceException = e as ServiceException;
            if (serviceException != null)
            {
                errorCode = serviceException.GetErrorCode();
            }

            return JsonConvert.SerializeObject(new ResultObject<string>()
            {
                Result = null,
                Success = false,
                Error = new ErrorObject()
                {
                    Code = errorCode,
                    Message = e.Message,
                },
            });
        }
    }

    protected sealed class SignTaskException : ApplicationException
    {
        public SignTaskException(string message)
            : base("Handling process canceled: " + message)
        { }

        public SignTaskException(string message, Exception innerException)
            : base("Handling process canceled: " + message, innerException)
        { }
    }

    /// <summary>
    /// Peer message: Command is one of the command codes, Id pairs a response with its request, and
    /// Payload holds UTF-8 text.
    /// </summary>
    protected sealed class SignTaskMessage
    {
        public int Id;
        public int Command;
        public byte[] Payload;
    }

    public sealed class TaskStatusInfo
    {
        private bool success;
        private string value;
        private string message;

        public bool GetSuccess()
        {
            return this.success;
        }

        public void SetSuccess(bool newSuccess)
        {
            this.success = newSuccess;
        }

        public string GetValue()
        {
            return this.value;
        }

        public void SetValue(string newValue)
        {
            this.value = newValue;
        }

        public string GetMessage()
        {
            return this.message;
        }

        public void SetMessage(string newMessage)
        {
            this.message = newMessage;
        }
    }

    /// <summary>
    /// Most members are called from a handler's worker thread during a task; NotifyStateChanged is
    /// also called from whichever thread starts or stops a handler.
    /// </summary>
    public interface ISignTaskCallbacks
    {
        void SubmitSignResult(SetSignTaskResultParameterObject result);

        void CancelTask();

        KeyValuePair<int, SignTaskDescription> GetCurrentDescription();

        void NotifyAcceptancePending();

        void NotifyAcceptanceFinished();

        void NotifyStateChanged();
    }
}
