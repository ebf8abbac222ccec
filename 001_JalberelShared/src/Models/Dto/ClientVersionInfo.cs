/*
 * Lists the app, API and assets versions, and a version number for each language key.
 */
using System.Collections.Generic;
using Jalberel.Shared.Models.Util;

namespace Jalberel.Shared.Models.Dto {
    public class ClientVersionInfo {
        public Version AppVersion;
        public Version ApiVersion;
        public Dictionary<string, int> LanguageVersions;
        public int AssetsVersion;
    }
}
