using Assets.Scripts.Missions;
using UnityEngine;

namespace Assets.Scenes.Gameplay
{
    /// <summary>
    /// The needy capacitor: the charge bar on the left, the capacitor (intact, and its burst
    /// remains) in the middle with the discharge light beside it, and the discharge lever below.
    /// The tone generator hums as the charge builds. The needy timer shows at the top.
    /// </summary>
    public static class NeedyCapacitorModule
    {
        public static BombComponent Build()
        {
            NeedyDischargeComponent module = ModuleKit.Module<NeedyDischargeComponent>("NeedyCapacitorModule", ComponentTypeEnum.NeedyCapacitor, false);
            module.gameObject.Add<Animator>();

            module.DeathBarParent = SceneKit.Obj("ChargeBar", module.transform, new Vector3(-0.075f, ModuleKit.PartHeight, 0f)).Add<DeathBarParent>();

            GameObject capacitor = SceneKit.Obj("Capacitor", module.transform, new Vector3(0f, ModuleKit.PartHeight, 0.02f));
            module.Capacitor = capacitor.Add<Capacitor>();
            module.Capacitor.IntactCapacitor = SceneKit.Box("Intact", capacitor.transform, Vector3.zero, new Vector3(0.05f, 0.03f, 0.08f));
            module.Capacitor.ExplodedCapacitor = SceneKit.Box("Exploded", capacitor.transform, Vector3.zero, new Vector3(0.05f, 0.01f, 0.08f));
            module.Capacitor.ExplodedCapacitor.SetActive(false);

            GameObject bulb = SceneKit.Box("DischargeLight", module.transform, new Vector3(0.06f, ModuleKit.PartHeight, 0.02f), new Vector3(0.02f, 0.02f, 0.02f));
            module.DischargeLight = bulb.Add<LightBulb>();
            module.DischargeLight.Glow = SceneKit.Box("Glow", bulb.transform, Vector3.zero, new Vector3(0.04f, 0.04f, 0.04f)).Add<VertexColor>();

            GameObject lever = SceneKit.Obj("Lever", module.transform, new Vector3(0.03f, ModuleKit.PartHeight, -0.055f));
            SceneKit.Selectable(lever, new Vector3(0.08f, 0.02f, 0.04f));
            module.DischargeButton = lever.Add<SpringedSwitch>();
            module.DischargeButton.RotationIdle = Vector3.zero;
            module.DischargeButton.RotationPushed = new Vector3(30f, 0f, 0f);
            SceneKit.Children(module.GetComponent<Selectable>(), 1, lever.GetComponent<Selectable>());

            GameObject tone = SceneKit.Obj("Tone", module.transform);
            tone.Add<AudioSource>();
            module.ToneGenerator = tone.Add<ToneGenerator>();
            module.MinTone = 200f;
            module.MaxTone = 800f;
            module.ToneStartTime = 10f;
            return module;
        }
    }
}
