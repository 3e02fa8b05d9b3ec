/*
 * Lazily created singleton that loads build information from an XML text resource into BuildInfo,
 * and can save it again through the platform file utility. The load runs only on the first
 * Initialize call, so BuildInfo stays null until Initialize has run. The resource is read with
 * Resources.Load, and the XML is turned into an object by XmlSerializer.
 */
using Assets.Scripts.Platform;
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using log4net;

namespace Assets.Scripts
{
    [Serializable]
    public class BuildInfo
    {
        /// <summary>
        /// Kept when the XML has no Version element, because XmlSerializer builds the object first
        /// and then sets only the elements it finds.
        /// </summary>
        public string Version = "Not Available";
    }

    public class BuildInfoManager
    {
        public static readonly string BUILD_INFO_PATH = "All/buildInfo";

        protected static BuildInfoManager instance = null;
        public static BuildInfoManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BuildInfoManager();
                }

                return instance;
            }
        }

        private bool initialized = false;
        public void Initialize()
        {
            // The flag is set before loading, so repeated calls never read the resource a second
            // time.
            if(!initialized)
            {
                initialized = true;
                LoadInfo();
            }
        }
        protected static ILog logger = LogManager.GetLogger(typeof(BuildInfoManager));
        public BuildInfo BuildInfo;

        private void LoadInfo()
        {
            BuildInfo info = null;

            TextAsset textAsset = GetTextAsset();
            using (StringReader reader = new StringReader(textAsset.text))
            {
                XmlSerializer xml = new XmlSerializer(typeof(BuildInfo));
                info = (BuildInfo)xml.Deserialize(reader);
            }

            if (info != null)
            {
                BuildInfo = info;
            }
            else
            {
                // This fallback keeps BuildInfo non-null and gives it the default Version text.
                BuildInfo = new BuildInfo();
            }
        }

        public void SaveBuildInfo(string path)
        {
            logger.Info("Saving build info.");
            AbstractFileUtility.Instance.Save<BuildInfo>(path, BuildInfo, false);
        }

        public TextAsset GetTextAsset()
        {
            // The path is relative to a Resources folder and has no file extension, as
            // Resources.Load expects.
            return Resources.Load<TextAsset>(BUILD_INFO_PATH);
        }
    }
}
