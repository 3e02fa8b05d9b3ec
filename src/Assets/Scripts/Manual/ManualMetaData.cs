namespace Assets.Scripts.Manual
{
    /// <summary>
    /// The edition of the printed manual this build of the game goes with.
    /// </summary>
    public static class ManualMetaData
    {
        /// <summary>
        /// The manual's version, shown on the title screen and on the bomb's label.
        /// </summary>
        public const string BOMB_CLASSIFICATION = "1";

        /// <summary>
        /// The verification code printed in that manual: one digit for each of the verification
        /// screen's three fields.
        /// </summary>
        public const string LOCK_CODE = "241";
    }
}
