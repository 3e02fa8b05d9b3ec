/*
 * Appends analytics events as CSV rows to a file under the app's persistent data path, numbering
 * each run with its own session ID. The constructor creates the directory and header when missing,
 * reads the file's last row to choose the next session ID, then opens an appending writer that
 * stays open until Stop. Trackers from CreateTracker get distinct object IDs and report through
 * PublishEvent, which writes and flushes one row per call. File errors are logged rather than
 * thrown.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using log4net;

public class AnalyticsManager
{
    protected static ILog logger = LogManager.GetLogger(typeof(AnalyticsManager));

    protected static string ANALYTICS_DIR = "analytics";
    protected static string ANALYTICS_FILENAME = "ktane.csv";

    public int SessionID
    {
        get;
        protected set;
    }

    protected StreamWriter analyticsFileWriter;
    protected Dictionary<string, int> trackerIds;
    protected string fileName;

    public AnalyticsManager()
    {
        InitFile();
        trackerIds = new Dictionary<string, int>();
    }

    /// <summary>
    /// After Close, later PublishEvent calls fail on the disposed writer and are only logged.
    /// </summary>
    public void Stop()
    {
        if (analyticsFileWriter != null)
        {
            analyticsFileWriter.Close();
        }
    }

    private void InitFile()
    {
        try {
	        string analyticsDir = Path.Combine(Application.persistentDataPath, ANALYTICS_DIR);
	        fileName = Path.Combine(analyticsDir, ANALYTICS_FILENAME);
	        Directory.CreateDirectory(analyticsDir);
	        
	        // The header goes in only when the file is new, so sessions appended later share the
	        // single header row.
	        if (!File.Exists(fileName))
	        {
	            string headers = "SessionID,EventType,ObjectId,TimeFocused,TimeTotal,Value\n";
	            File.WriteAllText(fileName, headers);
	        }

	        // The session ID is read before the writer opens, since GetNextSessionID scans this
	        // same file.
	        SessionID = GetNextSessionID();
	        analyticsFileWriter = new StreamWriter(fileName, true);
	    }
	    catch(Exception e) {
	    	logger.ErrorFormat("Unable to initialize Analytics manager: {0}\n{1}", e.Message, e.StackTrace);
	    }
    }

    /// <summary>
    /// Scans to the final line and takes its first field plus one, so a last row starting "4,"
    /// gives 5. A file holding only the header, or an empty file, gives 1, as does any read or
    /// parse failure.
    /// </summary>
    private int GetNextSessionID()
    {
        try {
	        StreamReader reader = new StreamReader(fileName);
	        string lastLine = string.Empty;
	        while (!reader.EndOfStream)
	        {
	            lastLine = reader.ReadLine();
	        }
	        reader.Close();
	        if (lastLine == string.Empty || lastLine.StartsWith("SessionID"))
	        {
	            return 1;
	        }
	        else
	        {
	            char[] delimiter = new char[] { ',' };
	            string sessionID = lastLine.Split(delimiter)[0];
	            return int.Parse(sessionID) + 1;
	        }
	    }
	    catch(Exception e) {
    		logger.ErrorFormat("Unable to GetNextSessionID: {0}\n{1}", e.Message, e.StackTrace);
    		return 1;
    	}
    }

    /// <summary>
    /// A repeated ID gets its use count appended: the first "Wires" stays "Wires", the second
    /// becomes "Wires2", the third "Wires3".
    /// </summary>
    public AnalyticsTracker CreateTracker(string objectId)
    {
        if (trackerIds.ContainsKey(objectId))
        {
            int count = (trackerIds[objectId] + 1);
            trackerIds[objectId] = count;
            objectId += count;
        }
        else
        {
            trackerIds.Add(objectId, 1);
        }

        return new AnalyticsTracker(this) { ObjectId = objectId };
    }

    public void PublishBombState()
    {
        Bomb bomb = SceneManager.Instance.GameplayState.Bomb;
        PublishEvent("StrikesSet", "Bomb", bomb.NumStrikesToLose, 0, 0);
        PublishEvent("TimeSet", "Bomb", bomb.TotalTime, 0, 0);
        PublishEvent("ComponentCountSet", "Bomb", bomb.GetSolvableComponentCount(), 0, 0);
        PublishEvent("GeneratorSeed", "Bomb", bomb.Seed, 0, 0);
        foreach (BombComponent bc in bomb.BombComponents)
        {
            PublishEvent("ComponentAdded", bc.GetType().Name, 0, 0, 0);
        }
    }

    public void PublishEvent(string type, string objectId, object value, float timeFocused, float timeTotal)
    {
    	try {
	        // Arguments are ordered to match the header, with value written last although it is
	        // passed third. Flushing each row keeps it on disk even if Stop is never called.
	        analyticsFileWriter.WriteLine(string.Format("{0},{1},{2},{3},{4},{5}", SessionID, type, objectId, timeFocused, timeTotal, value));
	        analyticsFileWriter.Flush();
	    }
	    catch(Exception e) {
	    	logger.ErrorFormat("Unable to publish Analytics event: {0}\n{1}", e.Message, e.StackTrace);
	    }
    }
}
