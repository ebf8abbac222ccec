/*
 * Carries one alliance request between two users, with its type, the alliance it concerns, an
 * expiry value and a message.
 */
using Jalberel.Shared.Enums;

namespace Jalberel.Shared.Models.Dto {
    public class ClientAllianceRequest {

        public int Id;
        public int FromUserId;
        public int ToUserId;
        public string FromUserName;
        public AllianceRequestType Type;
        public int AllianceId;
        public string AllianceName;
        public long Expires;
        public string Message;
    }
}
