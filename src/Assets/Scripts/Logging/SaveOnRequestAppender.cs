/*
 * A log4net MemoryAppender whose buffered events SaveToFile writes to a text file through the
 * appender's layout, creating the target directory first.
 */
using System.IO;
using log4net.Appender;

namespace Assets.Scripts.Logging
{
	public class SaveOnRequestAppender : MemoryAppender
	{
		public SaveOnRequestAppender()
		{
		}

		public void SaveToFile( string path )
		{
			Directory.CreateDirectory( Path.GetDirectoryName( path ) );
			using( var writer = File.CreateText( path ) ) {
				var events = GetEvents();
				for( int i = 0 ; i < events.Length ; i++ ) {
					RenderLoggingEvent( writer, events[i] );
				}
			}
		}
	}
}
