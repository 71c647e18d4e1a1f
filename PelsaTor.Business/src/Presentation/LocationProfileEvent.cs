/*
 * Immutable record of a location-profile event: the constructor stores the event type, the
 * location id and the previous location id, and read-only properties return them unchanged.
 */
namespace PelsaTor.Presentation
{
    public class LocationProfileEvent
    {
        private LocationProfileEventType _eventType;
        private string _locationID;
        private string _previousLocationID;

        /// <summary>
        /// No argument is checked here, so either id may be null.
        /// </summary>
        public LocationProfileEvent(LocationProfileEventType eventType, string locationId, string previousLocationID)
        {
            this._eventType = eventType;
            this._locationID = locationId;
            this._previousLocationID = previousLocationID;
        }

        public LocationProfileEventType EventType { get { return this._eventType; } }
        public string LocationId { get { return this._locationID; } }
        public string PreviousLocationID { get { return this._previousLocationID; } }
    }
}
