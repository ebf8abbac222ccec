/*
 * Defines message classes derived from TinyMessageBase, which holds its sender only through a weak
 * reference. TinyActionOnClick carries no payload. The others carry research or exploration skill
 * ids and points, or lists of inbox messages, chat messages, alliance requests or attack reports.
 */
using System.Collections.Generic;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;

namespace Assets.Script.Utility.Messaging.MessageTypes
{
    public class TinyActionOnClick : TinyMessageBase
    {
        public TinyActionOnClick(object sender) : base(sender) { }
    }

    public class TinyResearchCompletedMessage : TinyMessageBase
    {
        /// <summary>
        /// Payload fields are not set by the constructors; they stay 0 or null until whoever
        /// creates the message assigns them.
        /// </summary>
        public int ResearchSkillId;
        public int Points;

        public TinyResearchCompletedMessage(object sender) : base(sender) { }
    }

    public class TinyExplorationMessage : TinyMessageBase
    {
        public int ExplorationSkillId;

        public TinyExplorationMessage(object sender) : base(sender) { }
    }

    public class TinyInboxMessage : TinyMessageBase
    {
        public List<SharedMessage> Messages;

        public TinyInboxMessage(object sender) : base(sender) { }
    }

    public class TinyChatMessage : TinyMessageBase
    {
        public List<SharedChatMessage> Messages;

        public TinyChatMessage(object sender) : base(sender) { }
    }

    public class TinyInviteRequestMessage : TinyMessageBase
    {
        public List<ClientAllianceRequest> Messages;

        public TinyInviteRequestMessage(object sender) : base(sender) { }
    }

    public class TinyAttDefReportMessage : TinyMessageBase
    {
        public List<SharedAttackReport> Reports;

        public TinyAttDefReportMessage(object sender) : base(sender)
        {
        }
    }
}
