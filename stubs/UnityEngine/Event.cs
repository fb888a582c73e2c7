// Stands in for the engine's UnityEngine.Event and EventType: the GUI event OnGUI is handling.
namespace UnityEngine
{
    /// <summary>Kinds of GUI event; OnGUI runs once per kind each frame.</summary>
    public enum EventType
    {
        Repaint = 7,
        Layout = 8
    }

    /// <summary>The GUI event being handled by the OnGUI call that runs now.</summary>
    public class Event
    {
        /// <summary>The event being handled (Repaint outside OnGUI).</summary>
        public static Event current = new Event();

        /// <summary>Kind of the event.</summary>
        public EventType type = EventType.Repaint;
    }
}
