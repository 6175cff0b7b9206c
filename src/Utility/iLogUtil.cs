/*
 * Extends ILoggable with named logs that can be added, read, cleared, appended to and saved to
 * disc, one at a time or all together.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;



namespace ZenreZo.Utility
{
 public   interface ILogUtil : ILoggable
	{
		void AddLog( string log );

		string GetLog( string log );

		void ClearLog( string log );

		void AppendLog( string log, string message );

		void SaveLogToDisc( string log );

		void SaveAllLogsToDisc();
	}
}
