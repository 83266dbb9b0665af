public delegate void OnSoundStarted(string ID, float startTime);
