namespace Interface
{
    public interface ISoundEngine
    {
        /// <summary>
        /// One overload plays a chosen audio file; the other picks a sound from a lookup outcome.
        /// </summary>
        void PlaySound(AudioFilesType audioFile);

        void PlaySound(LookupReturnValue invalidBarcode);

        void PlayVibrate();

        /// <summary>
        /// Plays a sound from the app's raw resources.
        /// </summary>
        void PlaySound(int rawResourceId);
    }
}
