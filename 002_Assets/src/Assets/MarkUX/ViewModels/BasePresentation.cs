/*
 * Holds display strings for one base, its owner and alliance, and a list of troop presentations.
 */
using System.Collections.Generic;

namespace Assets.MarkUX.ViewModels
{
    public class BasePresentation
    {
        public string BaseName;
        public string PlayerName;
        public string AllianceName;
        public string Coordinates;
        public List<TroopPresentation> Troops;
    }
}
