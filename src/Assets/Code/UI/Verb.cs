namespace Assets.Code.UI {
    /// <summary>
    /// A menu entry: its text names the verb, and audio verbs are also posted as Wwise events.
    /// </summary>
    [System.Serializable]
    public class Verb {
        public string Text;
        public bool IsAudioEvent;
    }
}
