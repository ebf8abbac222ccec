/*
 * Describes one API call from the client, with its endpoint, method, payload, session and retry
 * state. Each instance gets a new Guid and a RequestType equal to its runtime class name, so
 * subclasses report their own name. IsResourceIdSet treats any "/-" in the endpoint as an unset
 * id, and SetResourceId swaps that id for a real one.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Extensions;

namespace Jalberel.Shared.Models.Dto {
    public class ClientRequest {
        public Dictionary<string, dynamic> Data = new Dictionary<string, dynamic>();
        public string Endpoint;
        public int Id;
        public bool IsServerRequest;
        public bool RequiresSession = true;
        public RequestMethod Method;
        public string RequestType;
        public string SessionHash;
        public long? TimeSent;
        public Guid UniqueGuid;
        public bool MustBeQueued = false;
        public int RetryCount = 0;

        public ClientRequest() {
            Data = new Dictionary<string, dynamic>();
            IsServerRequest = false;
            RequestType = GetType().Name;
            UniqueGuid = Guid.NewGuid();

        }

        /// <summary>
        /// Returns false when Endpoint is null or nothing matched, and returns true without a
        /// change once no "/-" remains. Example: "/bases/-3/units" with oldId -3 and newId 42
        /// becomes "/bases/42/units".
        /// </summary>
        public bool SetResourceId(int oldId, int newId) {
            if (Endpoint == null) return false;
            if (IsResourceIdSet()) return true;
            var before = Endpoint;
            // Replace changes every whole-number occurrence of oldId's text, not parts of other numbers.
            Endpoint = Regex.Replace(Endpoint, @"(?<![\d-])" + Regex.Escape(oldId.ToString()) + @"(?!\d)", newId.ToString());
            return Endpoint!=before;
            
        }

        /// <summary>
        /// Throws when Endpoint is null, which is why SetResourceId checks for null first.
        /// </summary>
        public bool IsResourceIdSet() {
            return !Endpoint.Contains("/-");
        }

        public override string ToString() {
            return  "[" + Id + "] " + Method.GetDescription().ToUpper() + " " + Endpoint;
        }

        /// <summary>
        /// Data is compared by reference, so requests with separate but equal dictionaries are
        /// unequal.
        /// </summary>
        protected bool Equals(ClientRequest other) {
            return Id == other.Id && Method == other.Method && Endpoint == other.Endpoint && Data == other.Data && IsServerRequest == other.IsServerRequest;
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ClientRequest) obj);
        }
    }
}
