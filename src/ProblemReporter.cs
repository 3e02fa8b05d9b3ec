/*
 * Stays across scene loads. Pressing P creates a timestamped snapshot folder on the desktop and
 * asks each ScreenshotSaver in the scene to write a numbered PNG there. If log4net has a
 * SaveOnRequestAppender, its buffered events are written to ktane.log in the same folder.
 */
using System;
using System.IO;
using UnityEngine;
using log4net;
using log4net.Appender;
using Assets.Scripts.Logging;

public class ProblemReporter : MonoBehaviour {

	protected static ILog Logger = LogManager.GetLogger( typeof( ProblemReporter ) );

	void Awake() {
		// Survives scene loads, so P works in every scene after this one.
		DontDestroyOnLoad( gameObject );
	}

	void Update() {
		if ( Input.GetKeyDown( KeyCode.P ) ) {

			// Get save path
			string path = Environment.GetFolderPath( Environment.SpecialFolder.Desktop );
			path = Path.Combine( path, "Keep Talking and Nobody Explodes" );
			path = Path.Combine( path, "Snapshots" );
			// The timestamp has one-second resolution, so two presses within the same second reuse
			// one folder and overwrite its files.
			path = Path.Combine(path, "Snapshot_" + UnixTimestamp() );

			Logger.InfoFormat( "Saving snapshot to: {0}", path );

			Directory.CreateDirectory( path );
			
			RequestScreenshot( path );

			// Output log file
			SaveOnRequestAppender saveOnRequestAppender = GetAppender();
			if( saveOnRequestAppender != null ) {
				saveOnRequestAppender.SaveToFile( Path.Combine( path, "ktane.log" ) );
			}
		}
	}

	private void RequestScreenshot( string path ) {
		// Screen Shots
		ScreenshotSaver[] savers = FindObjectsOfType<ScreenshotSaver>();
		for( int i = 0; i < savers.Length; i++ ) {
			// Files are numbered by each saver's position in the FindObjectsOfType result.
			savers[i].RequestScreenshot( Path.Combine( path, "screenshot_" + i + ".png" ) );
		}
	}

	/// <summary>
	/// Whole seconds since the Unix epoch in UTC, truncated to int.
	/// </summary>
	protected static int UnixTimestamp() {
		DateTime originTime = new DateTime( 1970, 1, 1, 0, 0, 0, 0 );
		TimeSpan timeSinceOrigin = (DateTime.Now.ToUniversalTime() - originTime);
		return (int)timeSinceOrigin.TotalSeconds;
	}

	protected static SaveOnRequestAppender GetAppender( ) {
		SaveOnRequestAppender saveAppender = null;
		IAppender[] appenders =
			LogManager.GetRepository().GetAppenders();
		for( int i = 0; i < appenders.Length; i++ ) {
			// When several such appenders exist, the last one in the repository's list is
			// returned. The result is null when there are none.
			if (appenders[i] is SaveOnRequestAppender) {
				saveAppender = (SaveOnRequestAppender)appenders[i];
			}
		}
		return saveAppender;
	}
}
