/*
 * Writes error, warning and info entries to the Windows Application event log under one source
 * name. The default name comes from GlobalConstants. The constructor tries to register the source
 * and open the log. If that fails, the handle stays null and every later write tries to create it
 * again. Failures while writing are swallowed, so logging never throws to callers.
 */
using Pritatro.Common.Communication.CommonUtility;
using System;
using System.Diagnostics;

namespace Pritatro.Common.Communication.CommonUtil
{
	public class EventLogger : IDisposable
	{
		private EventLog m_EvLog;
		private string m_EventSourceName;
		private bool m_IsDisposed;

		public EventLogger(string name = null)
		{
			if (name == null)
			{
				name = GlobalConstants.DeviceComunicationLogsFolderName;
			}
			m_EventSourceName = name;
			CreateEventLog();
		}

		public void CreateEventLog()
		{
			try
			{
				// Registering a source can throw, for example without enough rights. The catch
				// below leaves m_EvLog null so later writes retry.
				if (!EventLog.SourceExists(m_EventSourceName))
				{
					EventLog.CreateEventSource(m_EventSourceName, "Application");
				}
				m_EvLog = new EventLog();
				m_EvLog.Source = m_EventSourceName;
				m_EvLog.Log = "Application";
			}
			catch (Exception)
			{
				m_EvLog = null;
			}
		}

		public void WriteError(string message)
		{
			// The handle is null after a failed creation, so each write tries again before it
			// gives up silently.
			if (m_EvLog == null)
			{
				CreateEventLog();
			} 
			if (m_EvLog != null)
			{
				try
				{ 
					m_EvLog.WriteEntry(message, EventLogEntryType.Error);
				}
				catch
				{
				}
			}
		}

		public void WriteWarning(string message)
		{
			if (m_EvLog == null)
			{
				CreateEventLog();
			}
			if (m_EvLog != null)
			{
				try
				{
					m_EvLog.WriteEntry(message, EventLogEntryType.Warning);
				}
				catch
				{
				}
			}
		}

		public void WriteInfo(string message)
		{
			if (m_EvLog == null)
			{
				CreateEventLog();
			}
			if (m_EvLog != null)
			{
				try
				{
					m_EvLog.WriteEntry(message, EventLogEntryType.Information);
				}
				catch
				{
				}
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls harmless.
			if (!m_IsDisposed)
			{
				if (disposing && m_EvLog != null)
				{
					m_EvLog.Close();
					m_EvLog.Dispose();
				}
				m_IsDisposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
