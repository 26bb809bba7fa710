/*
 * Runs the app as a tray icon and hosts an OWIN web app in the background at localhost:8008,
 * optionally under a path named by the driver id. The constructor builds the icon and its Log and
 * Exit menu. It captures the UI SynchronizationContext and then starts the server on a pool
 * thread. If the address is already taken, the server thread posts ExitThread back to the UI
 * thread, so this instance shuts down. Exiting starts the kiosk advertisement when available and
 * hides the icon. Disposing stops the web app.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Owin.Hosting;
using NLog;
using NLog.Targets;

namespace TeldaBex
{
	public class CustomApplicationContext : ApplicationContext
	{
		private IContainer components;
		private const string ServerURI = "http://localhost:8008";
		private static readonly string IconFileName = "icon.ico";
		private static readonly string DefaultTooltip = "TeldaBex";
		private readonly string driverId;
		private NotifyIcon notifyIcon = null;
		private SynchronizationContext uiContext;
		private IDisposable SignalR { get; set; }

		private readonly Logger Log = LogManager.GetCurrentClassLogger();

		public CustomApplicationContext(string driverId)
		{
			this.driverId = driverId;
			InitializeContext();
		}

		private void InitializeContext()
		{
			var assemblyLocation = AppDomain.CurrentDomain.BaseDirectory;

			// For example, driverId "A" gives the tooltip "TeldaBex - A"; a null id leaves just
			// "TeldaBex".
			var tooltipText = driverId != null ? $"{DefaultTooltip} - {driverId}" : DefaultTooltip;

			components = new Container();
			notifyIcon = new NotifyIcon(this.components)
			{
				ContextMenuStrip = new ContextMenuStrip(),
				Icon = new Icon(assemblyLocation + IconFileName),
				Text = tooltipText,
				Visible = true
			};
			var logItem = new ToolStripMenuItem("&Log");
			logItem.Click += logItem_Click;
			notifyIcon.ContextMenuStrip.Items.Add(logItem);
			var exitItem = new ToolStripMenuItem("&Exit");
			exitItem.Click += exitItem_Click;
			notifyIcon.ContextMenuStrip.Items.Add(exitItem);
			// This must be captured here, on the constructing UI thread and before Task.Run,
			// because StartServer runs on a pool thread and uses it to post ExitThread.
			uiContext = SynchronizationContext.Current;
			// Starting the server off the UI thread keeps the message loop free while WebApp.Start
			// binds the address.
			Task.Run(() => { StartServer(); });
		}

		private void StartServer()
		{
			string serverUri;
			if (driverId != null)
			{
				serverUri = $"{ServerURI}/{driverId}";
			}
			else
			{
				serverUri = ServerURI;
			}

			try
			{
				SignalR = WebApp.Start(serverUri);
			}
			catch (TargetInvocationException)
			{
				// A TargetInvocationException from WebApp.Start is taken to mean the address is
				// already in use by another instance.
				Log.Warn("Server failed to start. A server is already running on " + serverUri);
				// ExitThread must run on the UI thread, so it is posted through the captured
				// context instead of being called from this pool thread.
				uiContext.Post(_ => ExitThread(), null);
				return;
			}

			Log.Info("Server started at " + serverUri);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) components.Dispose();
				// Disposing the handle returned by WebApp.Start stops the hosted server.
				if (SignalR != null) SignalR.Dispose();
			}

			base.Dispose(disposing);
		}

		private void exitItem_Click(object sender, EventArgs e)
		{
			ExitThread();
		}

		private void logItem_Click(object sender, EventArgs e)
		{
			// Expects an NLog target named "logfile" that is a FileTarget. The file name is
			// rendered with the current time, so a date-based layout resolves to today's file,
			// which is opened with its associated program if it exists.
			var target = (FileTarget) LogManager.Configuration.FindTargetByName("logfile");
			var logEventInfo = new LogEventInfo {TimeStamp = DateTime.Now};
			var fileName = target.FileName.Render(logEventInfo);
			if (File.Exists(fileName)) Process.Start(fileName);
		}

		protected override void ExitThreadCore()
		{
			if (Kiosk.IsAvailable()) Kiosk.Current.StartAdvertisement();
			notifyIcon.Visible = false;
			base.ExitThreadCore();
		}
	}
}
