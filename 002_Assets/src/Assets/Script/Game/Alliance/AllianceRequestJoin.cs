/*
 * Plain data holders for alliance feed messages with troop and slot counts, and for a user's join
 * request.
 */
using System;

namespace Assets.Script.Game.Alliance {
    public class FeedMessage {
        public int RequestTroops;

        public int TotalSlots;

        public int AvaiableSlots;

        public String Message;

        public string Time;
    }

    public class AllianceJoinRequest {
        public int UserId;
        public string Message;
    }
}
