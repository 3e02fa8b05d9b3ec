/*
 * Detail page for tutorial missions. SetMission fills the title, description and photo from a
 * tutorial Mission and then builds the page's selectables. StartMission later sends the scene
 * manager into the unlock state that matches the tutorial type.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Platform;
using Assets.Scripts.Stats;
using DarkTonic.MasterAudio;
using Events;
using System.Linq;
using UnityEngine;


public class TutorialDetailPage : DetailPage
{
    public Material DefaultPhotoMaterial;
    public GameObject Photo;

    public override void SetMission(Mission mission, Selectable parent, int curTOCPage)
    {
        currentMission = mission;
        currentTOCPage = curTOCPage;

        if (currentMission != null)
        {
            if (currentMission.IsTutorial)
            {
                TextTitle.Text = currentMission.DisplayName;

                TextDescription.text = currentMission.Description;

                // The material path is the platform resources path, then "/", then the VR or
                // non-VR photo material name. Resources.Load returns null when nothing is found,
                // which selects DefaultPhotoMaterial.
                Material material;
                if (AbstractPlatformUtil.Instance.IsVRMode())
                {
                    material = Resources.Load<Material>(AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + currentMission.PhotoMaterialVR);
                }
                else
                {
                    material = Resources.Load<Material>(AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + currentMission.PhotoMaterialNonVR);
                }

                if (material != null)
                {
                    Photo.renderer.sharedMaterial = material;
                }
                else
                {
                    Photo.renderer.sharedMaterial = DefaultPhotoMaterial;
                }
            }
            else
            {
                // A non-tutorial is treated like a missing mission: the text is reset and the
                // photo keeps its previous material.
                logger.Warn("Tried to show a non-tutorial with the tutorial detail page. Use the mission detail page instead.");
                ResetText();
            }
        }
        else
        {
            ResetText();
        }

        // Selectables are set up in every branch, including a null mission.
        SetupSelectable(parent);
    }

    protected override void ResetText()
    {
        base.ResetText();
        // Runs after the base reset, so this placeholder title replaces whatever the base set.
        TextTitle.Text = "<TUTORIAL NOT FOUND>";
    }

    protected override bool StartMission()
    {
        if (currentMission != null)
        {

            // The sound, input punch and saved TOC page happen for any non-null mission, even a
            // non-tutorial, before the tutorial check below.
            MasterAudio.PlaySound3DAtTransformAndForget("menubuttonpressed", transform);
            KTInputManager.Instance.AddInteractionPunch(StartButton.transform.position, 1, 0.75f, 0.3f);

            SetupState.LastBombBinderTOCPage = currentTOCPage;

            if (!currentMission.IsTutorial)
            {
                logger.Warn("Tried to launch a non-tutorial from the tutorial page. Use the mission detail page instead.");
            }

            if (currentMission != null && currentMission.IsTutorial)
            {
                // Only GameOverview and Controls change state. Any other tutorial type leaves the
                // scene as it is.
                switch (currentMission.TutorialType)
                {
                    case TutorialTypeEnum.GameOverview:
                        SceneManager.Instance.EnterUnlockStateFromSetup(UnlockState.DisplayType.GameOverview);
                        break;
                    case TutorialTypeEnum.Controls:
                        SceneManager.Instance.EnterUnlockStateFromSetup(UnlockState.DisplayType.Controls);
                        break;
                }
            }
        }
        else
        {
            logger.Warn("Mission is null, cannot start!");
        }

        // Returns false on every path.
        return false;
    }
}
