/*
 * Lets Json.NET read rewards declared as ISharedReward. It loads the whole JSON object, reads its
 * Type field, creates the matching reward class and fills it. Writing is left to the default
 * serializer.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Jalberel.Shared.Models.Shared
{
    /// <summary>
    /// Reads an ISharedReward as the concrete reward its Type names.
    /// </summary>
    public class SharedRewardJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ISharedReward);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            var json = JObject.Load(reader);
            // Any Type other than CivilianReward, CurrencyReward for example, produces a
            // SharedCurrencyReward.
            var type = json["Type"].ToObject<RewardType>();
            var reward = type == RewardType.CivilianReward ? (ISharedReward)new SharedCivilianReward() : new SharedCurrencyReward();
            // This fills the concrete instance, so CanConvert does not match it and the converter
            // is not entered again.
            serializer.Populate(json.CreateReader(), reward);
            return reward;
        }

        /// <summary>
        /// Returning false makes Json.NET write rewards normally, so WriteJson is not reached.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
