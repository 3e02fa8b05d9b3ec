/*
 * Sets up log4net through a static flag, so calls after a successful first call only log a notice.
 * SetupLogging first registers a Unity log callback that forwards errors, exceptions, asserts and
 * warnings into log4net. It then configures log4net from a file on disk. If that file is absent,
 * it configures from the logConfig text resource and writes that text out to the file for later
 * runs. Any exception during configuration falls back to log4net's BasicConfigurator.
 */
using System;
using System.Reflection;
using System.IO;
using log4net;
using log4net.Core;
using log4net.Config;
using UnityEngine;

namespace Assets.Scripts.Logging {
	public class LogMan {
		protected static ILog Logger = LogManager.GetLogger( "Logging" );

		public const string DEFAULT_LOG_CONFIG = "logConfig.xml";
		protected static bool isLoggingConfigured = false;

		public static void SetupLogging( string logConfigFilename = DEFAULT_LOG_CONFIG ) {
			if( isLoggingConfigured ) {
				Logger.Info( "SetupLogging() called, but logging is already configured." );
				return;
			}
			Application.RegisterLogCallback( HandleException );

			Debug.Log( "Configuring logging for " + Assembly.GetAssembly( typeof( LogMan ) ).ToString() );
			ConfigureFromFile(logConfigFilename);
			Logger.Info( "Logging start." );
			// ConfigureFromFile catches every exception, so this flag is set even when the
			// BasicConfigurator fallback was used.
			isLoggingConfigured = true;
		}

		/// <summary>
		/// Configures the log man from file or uses the defaults from Resources.
		/// </summary>
		/// <param name="logConfigFilename">Log config filename.</param>
		private static void ConfigureFromFile( string logConfigFilename )
		{
			try {
				var fileInfo = new FileInfo( logConfigFilename );
				if (fileInfo.Exists) {
					Debug.Log( string.Format( "Configuring using log config file: {0}.", fileInfo.FullName ) );
					XmlConfigurator.Configure( fileInfo );	
				} else {
					Debug.Log( string.Format( "Log config file ({0}) does not exist. Using default config.", fileInfo.FullName ) );
					// If the resource is missing or is not a TextAsset, this is null, and the
					// NullReferenceException on the next read ends in the catch block.
					TextAsset defaultConfigAsset = Resources.Load( "logConfig" ) as TextAsset;

					using (var stream = new MemoryStream()) {
						var writer = new StreamWriter( stream );
						writer.Write( defaultConfigAsset.text );
						// The flush pushes the writer's buffered text into the MemoryStream.
						// Without it, the stream would be empty when it is rewound and parsed.
						writer.Flush();
						stream.Position = 0;

						XmlConfigurator.Configure (stream);
						
						// Configure has read the stream to its end, so it is rewound again to copy
						// the same bytes to disk.
						stream.Position = 0;
						
						// FileMode.Create creates or truncates the file. If the write fails, the
						// catch block still calls BasicConfigurator, even though the resource
						// configuration was already applied.
						using (var newConfig = new FileStream( logConfigFilename, FileMode.Create, FileAccess.Write) )
						{
							byte[] bytes = new byte[stream.Length];
							stream.Read(bytes, 0, (int)stream.Length);
							newConfig.Write(bytes, 0, bytes.Length);
							stream.Close();
						}
					}
				}
				Logger.Info( "Logging successfully configured." );
			}
			catch( Exception e ) {
				Debug.Log( "Log configuration failed! Using BasicConfigurator. Error:" + e.Message );
				BasicConfigurator.Configure();
			}
		}

		/// <summary>
		/// Log and other message types are dropped. Exception, Error and Assert go to log4net at
		/// error level, and Warning at warn level, each with its stack trace.
		/// </summary>
		private static void HandleException( string condition, string stackTrace, LogType type )
		{
			if( type == LogType.Exception || type == LogType.Error || type == LogType.Assert ) {
				Logger.ErrorFormat( "{0}: {1}\n{2}", type, condition, stackTrace );
			}
			else if( type == LogType.Warning ) {
				Logger.WarnFormat( "{0}: {1}\n{2}", type, condition, stackTrace );
			}
		}
	}
}
