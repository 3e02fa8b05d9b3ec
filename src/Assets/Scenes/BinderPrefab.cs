using TMPro;
using UnityEngine;

namespace Assets.Scenes
{
    /// <summary>
    /// The bomb binder that lies in the setup room: the missions' table of contents, their detail
    /// pages and the round's result pages.
    /// The binder stands upright with its pages in its x-y plane, facing -z (the player), so a room
    /// lays it unrotated; its FloatingHoldable's BaseRotation turns the holdables' face-up
    /// convention to that, so held it faces the camera whatever the control type. The open front cover lies left of the pages, and
    /// the pages lie inside the closed binder's box, which the mouse hits first while it is closed.
    /// </summary>
    public static class BinderPrefab
    {
        static readonly Vector3 ClosedSize = new Vector3(0.3f, 0.4f, 0.05f);
        const float PageZ = -0.02f;
        static readonly Vector3 ButtonSize = new Vector3(0.1f, 0.03f, 0.004f);

        const float RowHeight = 0.03f;
        const float RowWidth = 0.26f;

        /// <summary>Builds the binder template (call inside EngineHost.Prefab or a prefab builder).</summary>
        public static GameObject Build()
        {
            GameObject root = SceneKit.Obj("BombBinder");
            Selectable selectable = SceneKit.Selectable(root, ClosedSize);
            // Continue and Retry of the result pages sit side by side under the binder.
            selectable.ChildRowLength = 2;

            FloatingHoldable holdable = root.Add<FloatingHoldable>();
            holdable.BaseRotation = Quaternion.Euler(90f, 0f, 0f);
            Rigidbody body = root.Add<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            // The cover: the pages hide once it is shut, and at rest, where it starts shut.
            root.Add<Animator>().states = new[]
            {
                SceneKit.State("IsOpen", false, SceneKit.Event("HideContents", 0.5f)),
                SceneKit.State("IsOpen", true)
            };

            BombBinder binder = root.Add<BombBinder>();
            binder.FrontCoverOccluder = FrontCover(root.transform);
            binder.MissionTableOfContentsPageManager = Contents(root.transform, binder);
            binder.MissionDetailPage = MissionDetail(root.transform, binder);
            binder.TutorialDetailPage = TutorialDetail(root.transform, binder);
            binder.ResultDefusedPage = ResultDefused(root.transform, binder);
            binder.ResultExplodedPage = ResultExploded(root.transform, binder);
            binder.ResultFreeplayDefusedPage = ResultFreeplayDefused(root.transform, binder);
            binder.ResultFreeplayExplodedPage = ResultFreeplayExploded(root.transform, binder);
            return root;
        }

        /// <summary>The inside of the open front cover: hides the crosshair, shown while open.</summary>
        static CrosshairOccluder FrontCover(Transform parent)
        {
            GameObject cover = SceneKit.Box("FrontCover", parent, new Vector3(-ClosedSize.x, 0f, PageZ), new Vector3(ClosedSize.x, ClosedSize.y, 0.004f));
            cover.Add<BoxCollider>();
            cover.layer = 11;
            CrosshairOccluder occluder = cover.Add<CrosshairOccluder>();
            occluder.HideCrosshair = true;
            cover.SetActive(false);
            return occluder;
        }

        static GameObject Page(string name, Transform parent, bool active = false)
        {
            GameObject page = SceneKit.Obj(name, parent, new Vector3(0f, 0f, PageZ));
            page.SetActive(active);
            return page;
        }

        /// <summary>A page's own selectable: no highlight of its own, so its children take the clicks.</summary>
        static Selectable PageSelectable(GameObject page)
        {
            Selectable selectable = page.Add<Selectable>();
            selectable.Children = new Selectable[0];
            return selectable;
        }

        static Selectable Button(string name, Transform parent, Vector3 localPosition, string label)
        {
            GameObject go = SceneKit.Obj(name, parent, localPosition);
            Selectable selectable = SceneKit.Selectable(go, ButtonSize);
            SceneKit.Text("Label", go.transform, Vector3.zero, label);
            return selectable;
        }

        static MissionIdentifierText Title(Transform parent, Vector3 localPosition)
        {
            GameObject go = SceneKit.Obj("Title", parent, localPosition);
            MissionIdentifierText title = go.Add<MissionIdentifierText>();
            title.SingleLine = SceneKit.Text("SingleLine", go.transform, Vector3.zero, "");
            title.DoubleLine = SceneKit.Text("DoubleLine", go.transform, new Vector3(0f, 0.01f, 0f), "");
            title.DoubleLine.gameObject.SetActive(false);
            return title;
        }

        static TextMeshPro Line(string name, Transform parent, float y, string text = "")
        {
            return SceneKit.Text(name, parent, new Vector3(-0.13f, y, 0f), text);
        }

        // The table of contents: the manager lays the pages out from the missions data when it wakes.

        static MissionTableOfContentsPageManager Contents(Transform parent, BombBinder binder)
        {
            MissionTableOfContentsPageManager manager = Page("Contents", parent, true).Add<MissionTableOfContentsPageManager>();
            manager.BombBinder = binder;
            manager.PagePrefab = ContentsPage();
            return manager;
        }

        /// <summary>
        /// One page of contents: rows from the top left down to BottomMargin, Previous and Next
        /// below them. Its selectable passes through to the entries, so one cancel puts the binder
        /// down.
        /// </summary>
        static MissionTableOfContentsPage ContentsPage()
        {
            GameObject go = SceneKit.Obj("Page");
            Selectable selectable = PageSelectable(go);
            selectable.IsPassThrough = true;
            MissionTableOfContentsPage page = go.Add<MissionTableOfContentsPage>();
            page.HeaderEntryPrefab = HeaderEntry();
            page.MissionEntryPrefab = MissionEntry();
            page.EntryParent = SceneKit.Obj("Entries", go.transform, new Vector3(-0.13f, 0.17f, 0f));
            page.SectionPadding = 0.01f;
            page.BottomMargin = -0.3f;
            page.ContinuedText = Line("Continued", go.transform, -0.145f, "Continued...").gameObject;
            Selectable previous = Button("Previous", go.transform, new Vector3(-0.07f, -0.17f, 0f), "Previous");
            Selectable next = Button("Next", go.transform, new Vector3(0.07f, -0.17f, 0f), "Next");
            // SetupSelectable makes the buttons children of the page but leaves their Parent as
            // serialized.
            previous.Parent = selectable;
            next.Parent = selectable;
            page.PreviousButton = previous.gameObject;
            page.NextButton = next.gameObject;
            return page;
        }

        static MissionTableOfContentsHeaderEntry HeaderEntry()
        {
            GameObject go = SceneKit.Obj("Header");
            MissionTableOfContentsHeaderEntry header = go.Add<MissionTableOfContentsHeaderEntry>();
            header.HeaderText = SceneKit.Text("Text", go.transform, new Vector3(0f, -RowHeight / 2f, 0f), "");
            header.BaseHeight = RowHeight;
            return header;
        }

        /// <summary>
        /// A mission row, hung from its top left corner: number, title, check stamp, a redaction
        /// strip per line and a highlight that HighlightScale stretches down over the lines.
        /// </summary>
        static MissionTableOfContentsMissionEntry MissionEntry()
        {
            GameObject go = SceneKit.Obj("Entry");
            Selectable selectable = PageSelectable(go);
            GameObject pivot = SceneKit.Obj("HighlightScale", go.transform);
            GameObject highlight = SceneKit.Box("Highlight", pivot.transform, new Vector3(RowWidth / 2f, -RowHeight / 2f, 0f), new Vector3(RowWidth, RowHeight - 0.004f, 0.004f));
            selectable.Highlight = highlight.Add<Highlightable>();

            MissionTableOfContentsMissionEntry entry = go.Add<MissionTableOfContentsMissionEntry>();
            entry.SubsectionText = SceneKit.Text("Number", go.transform, new Vector3(0.005f, -RowHeight / 2f, 0f), "");
            entry.EntryText = SceneKit.Text("Name", go.transform, new Vector3(0.04f, -RowHeight / 2f, 0f), "");
            entry.CheckStamp = SceneKit.Text("Check", go.transform, new Vector3(RowWidth - 0.02f, -RowHeight / 2f, 0f), "\u2713").gameObject;
            entry.RedactedStrips = new[] { Strip(go.transform, 0), Strip(go.transform, 1) };
            entry.BaseHeight = RowHeight;
            entry.HighlightScale = pivot.transform;
            // Each further line adds 0.013 to the row (MissionTableOfContentsMissionEntry.GetHeight).
            entry.HighlightYScales = new[] { 1f, (RowHeight + 0.013f) / RowHeight };
            entry.MinCheckRotation = -15f;
            entry.MaxCheckRotation = 15f;
            return entry;
        }

        /// <summary>The bar over one line of a locked entry, in a few lengths that take turns.</summary>
        static RedactedStrip Strip(Transform parent, int line)
        {
            GameObject go = SceneKit.Obj("Redacted" + (line + 1), parent, new Vector3(0.04f, -RowHeight / 2f - line * 0.013f, 0f));
            RedactedStrip strip = go.Add<RedactedStrip>();
            strip.Strips = new GameObject[3];
            for (int i = 0; i < strip.Strips.Length; i++)
            {
                strip.Strips[i] = SceneKit.Text("Bar" + (i + 1), go.transform, Vector3.zero, new string('\u2588', 10 + 3 * i)).gameObject;
            }
            return strip;
        }

        // The detail pages: Start and Back below the mission's title and description.

        static void DetailParts(DetailPage page, Selectable selectable, BombBinder binder)
        {
            Transform t = page.transform;
            page.BombBinder = binder;
            page.TextTitle = Title(t, new Vector3(-0.13f, 0.17f, 0f));
            page.TextDescription = Line("Description", t, 0.13f);
            page.StartButton = Button("Start", t, new Vector3(-0.07f, -0.17f, 0f), "Start");
            page.BackButton = Button("Back", t, new Vector3(0.07f, -0.17f, 0f), "Back");
            SceneKit.Children(selectable, 2, page.StartButton, page.BackButton);
        }

        static MissionDetailPage MissionDetail(Transform parent, BombBinder binder)
        {
            GameObject go = Page("MissionDetail", parent);
            Selectable selectable = PageSelectable(go);
            MissionDetailPage page = go.Add<MissionDetailPage>();
            DetailParts(page, selectable, binder);
            page.TextTime = Line("Time", go.transform, 0.05f);
            page.TextModuleCount = Line("Modules", go.transform, 0.02f);
            page.TextStrikes = Line("Strikes", go.transform, -0.01f);
            page.TextBestTime = Line("BestTime", go.transform, -0.06f);
            page.DefusedStamp = SceneKit.Text("DefusedStamp", go.transform, new Vector3(0.03f, -0.1f, 0f), "DEFUSED").gameObject;
            page.DefusedStamp.SetActive(false);
            return page;
        }

        static TutorialDetailPage TutorialDetail(Transform parent, BombBinder binder)
        {
            GameObject go = Page("TutorialDetail", parent);
            Selectable selectable = PageSelectable(go);
            TutorialDetailPage page = go.Add<TutorialDetailPage>();
            DetailParts(page, selectable, binder);
            page.Photo = SceneKit.Box("Photo", go.transform, new Vector3(0f, 0f, 0f), new Vector3(0.12f, 0.09f, 0.002f));
            page.DefaultPhotoMaterial = SceneKit.BlankMaterial();
            page.DefaultPhotoMaterial.name = "TutorialPhoto";
            return page;
        }

        // The result pages: the round's mission or freeplay settings, a stamp, then the outcome
        // typed out line by line; Continue and Retry below.

        static T Result<T>(string name, Transform parent, BombBinder binder, string stamp) where T : ResultPage
        {
            GameObject go = Page(name, parent);
            T page = go.Add<T>();
            page.BombBinder = binder;
            page.MissionName = Title(go.transform, new Vector3(-0.13f, 0.17f, 0f));
            page.Stamp = SceneKit.Text("Stamp", go.transform, new Vector3(0.03f, 0.13f, 0f), stamp).gameObject;
            page.InitialDelay = 0.5f;
            page.AfterStampPause = 0.5f;
            page.ContinueButton = Button("Continue", go.transform, new Vector3(-0.07f, -0.17f, 0f), "Continue");
            page.RetryButton = Button("Retry", go.transform, new Vector3(0.07f, -0.17f, 0f), "Retry");
            return page;
        }

        static TypewrittenText Typed(string name, Transform parent, float y, string text = "")
        {
            return Line(name, parent, y, text).gameObject.Add<TypewrittenText>();
        }

        static void MissionLines(ResultMissionPage page)
        {
            page.InitialTime = Line("Time", page.transform, 0.09f);
            page.NumModules = Line("Modules", page.transform, 0.06f);
            page.NumStrikes = Line("Strikes", page.transform, 0.03f);
        }

        static void FreeplayLines(ResultFreeplayPage page)
        {
            page.FreeplayTime = Line("Time", page.transform, 0.09f);
            page.FreeplayModules = Line("Modules", page.transform, 0.06f);
            page.FreeplayNeedy = Line("Needy", page.transform, 0.03f);
            page.FreeplayHardcore = Line("Hardcore", page.transform, 0f);
        }

        static ResultDefusedPage ResultDefused(Transform parent, BombBinder binder)
        {
            ResultDefusedPage page = Result<ResultDefusedPage>("ResultDefused", parent, binder, "DEFUSED");
            MissionLines(page);
            page.RemainingTimeTitle = Typed("RemainingTimeTitle", page.transform, -0.03f, "Time Remaining");
            page.AfterRemainingTimeTitlePause = 0.3f;
            page.RemainingTime = Typed("RemainingTime", page.transform, -0.06f);
            page.AfterRemainingTimePause = 0.5f;
            page.AfterRemainingTimeStarPause = 0.3f;
            page.NewBestTime = Typed("NewBestTime", page.transform, -0.09f, "New Best Time!");
            return page;
        }

        static ResultExplodedPage ResultExploded(Transform parent, BombBinder binder)
        {
            ResultExplodedPage page = Result<ResultExplodedPage>("ResultExploded", parent, binder, "EXPLODED");
            MissionLines(page);
            page.RemainingTimeTitle = Typed("RemainingTimeTitle", page.transform, -0.03f, "Time Remaining");
            page.AfterRemainingTimeTitlePause = 0.3f;
            page.RemainingTime = Typed("RemainingTime", page.transform, -0.06f);
            page.AfterRemainingTimePause = 0.3f;
            page.CauseOfExplosionTitle = Typed("CauseTitle", page.transform, -0.09f, "Cause of Explosion");
            page.AfterCauseOfExplosionTitlePause = 0.3f;
            page.CauseOfExplosion = Typed("Cause", page.transform, -0.12f);
            return page;
        }

        static ResultFreeplayDefusedPage ResultFreeplayDefused(Transform parent, BombBinder binder)
        {
            ResultFreeplayDefusedPage page = Result<ResultFreeplayDefusedPage>("ResultFreeplayDefused", parent, binder, "DEFUSED");
            FreeplayLines(page);
            page.RemainingTimeTitle = Typed("RemainingTimeTitle", page.transform, -0.03f, "Time Remaining");
            page.AfterRemainingTimeTitlePause = 0.3f;
            page.RemainingTime = Typed("RemainingTime", page.transform, -0.06f);
            return page;
        }

        static ResultFreeplayExplodedPage ResultFreeplayExploded(Transform parent, BombBinder binder)
        {
            ResultFreeplayExplodedPage page = Result<ResultFreeplayExplodedPage>("ResultFreeplayExploded", parent, binder, "EXPLODED");
            FreeplayLines(page);
            page.RemainingTimeTitle = Typed("RemainingTimeTitle", page.transform, -0.03f, "Time Remaining");
            page.AfterRemainingTimeTitlePause = 0.3f;
            page.RemainingTime = Typed("RemainingTime", page.transform, -0.06f);
            page.AfterRemainingTimePause = 0.3f;
            page.CauseOfExplosionTitle = Typed("CauseTitle", page.transform, -0.09f, "Cause of Explosion");
            page.AfterCauseOfExplosionTitlePause = 0.3f;
            page.CauseOfExplosion = Typed("Cause", page.transform, -0.12f);
            return page;
        }
    }
}
