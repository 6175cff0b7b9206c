/*
 * A contract for appending plain log messages, and errors together with their exceptions.
 */
using System;

namespace ZenreZo.Utility
{
	public interface ILoggable
	{
		void AppendLog( string message );

		void AppendError( string condition, Exception e );
	}
}
