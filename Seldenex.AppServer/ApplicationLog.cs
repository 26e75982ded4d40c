/*
 * Exposes a log4net ILog to callers in other application domains. Because the class derives from
 * MarshalByRefObject, a remote caller holds a proxy, and each call runs in the hosting domain and
 * is forwarded unchanged to the wrapped logger.
 */
using System;

using log4net;
using log4net.Core;

namespace Seldenex.AppServer
{
	/// <summary>
	/// Remotable wrapper around a log used by applications.
	/// </summary>
	public class ApplicationLog : MarshalByRefObject
	{
		/// <summary>
		/// Wrapped logger, set once by the constructor and never replaced. It is not null-checked,
		/// so a null log makes every forwarding call throw NullReferenceException.
		/// </summary>
		ILog 	_log;
		public ApplicationLog(ILog log)
		{
			_log = log;
		}

		public void Info(object message)
		{
			_log.Info(message);
		}

		public void Warn(object message)
		{
			_log.Warn(message);
		}

		public void Error(object message)
		{
			_log.Error(message);
		}

		public void Error(object message, Exception e)
		{
			_log.Error(message, e);
		}

		public void Debug(object message)
		{
			_log.Debug(message);
		}
        
		/// <summary>
		/// The Format overloads pass the format string and the args array through, so formatting
		/// happens in the wrapped logger's domain. Arguments sent from another domain must be
		/// marshalable to arrive there.
		/// </summary>
		public void DebugFormat(string format, params object[] args)
		{
			_log.DebugFormat(format, args);
		}

		public void ErrorFormat(string format, params object[] args)
		{
			_log.ErrorFormat(format, args);
		}

		public void InfoFormat(string format, params object[] args)
		{
			_log.InfoFormat(format, args);
		}

		public void FatalFormat(string format, params object[] args)
		{
			_log.FatalFormat(format, args);
		}

		public void WarnFormat(string format, params object[] args)
		{
			_log.WarnFormat(format, args);
		}

		public void DebugFormat(IFormatProvider provider, string format, params object[] args)
		{
			_log.DebugFormat(provider, format, args);
		}

		public void ErrorFormat(IFormatProvider provider, string format, params object[] args)
		{
			_log.ErrorFormat(provider, format, args);
		}

		public void InfoFormat(IFormatProvider provider, string format, params object[] args)
		{
			_log.InfoFormat(provider, format, args);
		}

		public void FatalFormat(IFormatProvider provider, string format, params object[] args)
		{
			_log.FatalFormat(provider, format, args);
		}

		public void WarnFormat(IFormatProvider provider, string format, params object[] args)
		{
			_log.WarnFormat(provider, format, args);
		}

		/// <summary>
		/// The level checks read the wrapped logger each time. Callers can test them before
		/// building a costly message and skip the remote Error/Debug call when that level is off.
		/// </summary>
		public bool IsErrorEnabled
		{
			get
			{
				return _log.IsErrorEnabled;
			}
		}



		public bool IsFatalEnabled
		{
			get
			{
				return _log.IsFatalEnabled;
			}
		}

		public bool IsWarnEnabled
		{
			get
			{
				return _log.IsWarnEnabled;
			}
		}

		public bool IsInfoEnabled
		{
			get
			{
				return _log.IsInfoEnabled;
			}
		}

		public bool IsDebugEnabled
		{
			get
			{
				return _log.IsDebugEnabled;
			}
		}

		public void Fatal(object message, Exception t)
		{
			_log.Fatal(message, t);
		}

		public void Fatal(object message)
		{
			_log.Fatal(message);
		}

		public ILogger Logger
		{
			get
			{
				return null;
			}
		}

	}
}
