/*
 * Groups the bases of one world area at Location with a server timestamp and a local one. The
 * constructor starts ClientBases empty so that ToString can count it.
 */
using System.Collections.Generic;
using Jalberel.Shared.Models.Util;

namespace Jalberel.Shared.Models.Dto {

    public class ClientBaseArea {
        public Point Location;
        public int TimeStamp;
        public int LocalTimeStamp;
        public List<ClientBase> ClientBases;

        public ClientBaseArea() {
            ClientBases = new List<ClientBase>();
        }

        public override string ToString() {
            return string.Format("Location: {0}, ClientBases: {1}, TimeStamp: {2}, LocalTimeStamp: {3}", Location, ClientBases.Count, TimeStamp, LocalTimeStamp);
        }
    }
}
