/*
 * Maps a relative path onto one of two root folders through GetFullPath, then reads or writes the
 * file there. LoadFile returns false with the default value if the file is missing, and also if
 * reading fails, in which case it logs a warning. Save creates any missing folders before writing
 * and does not catch write errors.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Platform.PC
{
    /// <summary>
    /// Files on disk: the user folder is Application.persistentDataPath, the other one the folder
    /// the program runs from. Values are written as XML with XmlSerializer, except a string, which
    /// is written as it is so that it reads back unchanged.
    /// </summary>
    public class PCFileUtility : AbstractFileUtility
    {
        protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(PCFileUtility));

        protected string GetFullPath(string path, bool userDir)
        {
            string folder = userDir ? Application.persistentDataPath : AppContext.BaseDirectory;
            // Path.Combine returns path unchanged when it is rooted, so an absolute path bypasses
            // the chosen folder.
            return Path.Combine(folder, path);
        }

        public override bool LoadFile<T>(string path, out T value, bool userDir)
        {
            value = default(T);
            string fullPath = GetFullPath(path, userDir);
            if (!File.Exists(fullPath))
            {
                return false;
            }

            try
            {
                if (typeof(T) == typeof(string))
                {
                    // The cast goes through object because a generic T cannot be cast to string
                    // directly.
                    value = (T)(object)File.ReadAllText(fullPath);
                }
                else
                {
                    using (StreamReader reader = new StreamReader(fullPath))
                    {
                        value = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                logger.WarnFormat("Could not read {0}: {1}", fullPath, e.Message);
                value = default(T);
                return false;
            }
        }

        public override void Save<T>(string path, T value, bool userDir)
        {
            string fullPath = GetFullPath(path, userDir);
            string folder = Path.GetDirectoryName(fullPath);
            // CreateDirectory throws on a null or empty path, so the call is skipped when there is
            // no folder part.
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }

            if (typeof(T) == typeof(string))
            {
                File.WriteAllText(fullPath, (string)(object)value);
            }
            else
            {
                // The StreamWriter overwrites an existing file rather than appending to it.
                using (StreamWriter writer = new StreamWriter(fullPath))
                {
                    new XmlSerializer(typeof(T)).Serialize(writer, value);
                }
            }
        }
    }
}
