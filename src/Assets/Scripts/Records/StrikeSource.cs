using System;

namespace Assets.Scripts.Records
{
    /// <summary>
    /// One strike of a round: the module class that gave it, how, and when on the bomb's timer.
    /// </summary>
    [Serializable]
    public class StrikeSource
    {
        public string ModuleType;
        public InteractionTypeEnum InteractionType;
        public float Time;
    }
}
