/*
 * Expands modifier keys that name a building category into one GameObject key per matching
 * building and forwards each key to the IModifierHandler on the ModifierHandler property. Add and
 * AddOrUpdate dispatch on the key's entity type. GameObject keys go straight to the handler.
 * AllBuildings, ProductionBuildings and DefensiveBuildings walk Globals.GameObjects.Buildings,
 * filter by building kind, and keep the original key's Source. ModifierHandler has to be set
 * before any key reaches it.
 */
using System;
using System.Linq;
using Jalberel.Shared.Handlers.Modifiers.Models;
using Jalberel.Shared.Models.Shared;

namespace Jalberel.Shared.Handlers.Modifiers
{
    public class ModifierHandlerHelper
    {
        /// <summary>
        /// Receives every key this helper produces; it is assigned from outside and is not checked
        /// for null here.
        /// </summary>
        public IModifierHandler ModifierHandler { get; set; }

        public void Add(ModifierKey key, ModifierType type, ModifierItem item)
        {
            // Unlisted entity types throw NotImplementedException, so a new ModifierKeyEntityType
            // value needs a case both here and in AddOrUpdate.
            switch (key.Type)
            {
                case ModifierKeyEntityType.AllBuildings:
                    AddAllBuildings(key, type, item);
                    break;
                case ModifierKeyEntityType.ProductionBuildings:
                    AddProductionBuildings(key, type, item);
                    break;
                case ModifierKeyEntityType.DefensiveBuildings:
                    AddDefensivelBuildings(key, type, item);
                    break;
                case ModifierKeyEntityType.GameObject:
                    ModifierHandler.Add(key, type, item);
                    break;
                default:
                    throw new NotImplementedException("Type not found");
            }
        }

        /// <summary>
        /// Mirrors Add case for case, but each key it produces goes to the handler's AddOrUpdate
        /// instead of Add.
        /// </summary>
        public void AddOrUpdate(ModifierKey key, ModifierType type, ModifierItem item)
        {
            switch (key.Type)
            {
                case ModifierKeyEntityType.AllBuildings:
                    AddOrUpdateAllBuildings(key, type, item);
                    break;
                case ModifierKeyEntityType.ProductionBuildings:
                    AddOrUpdateProductionBuildings(key, type, item);
                    break;
                case ModifierKeyEntityType.DefensiveBuildings:
                    AddOrUpdateDefensiveBuildings(key, type, item);
                    break;
                case ModifierKeyEntityType.GameObject:
                    ModifierHandler.AddOrUpdate(key, type, item);
                    break;
                default:
                    throw new NotImplementedException("Type not found");
            }
        }

        private void AddAllBuildings(ModifierKey key, ModifierType type, ModifierItem item)
        {
            var dictionary = Globals.GameObjects.Buildings;
            for (var i = 0; i < dictionary.Count; i++)
            {
                var tmp = dictionary.ElementAt(i);
                // The new key takes only Source from the incoming key; its Id is the building
                // dictionary key cast to int, so dictionary key 3 gives Id 3 and the incoming Id
                // is not used.
                var modifierKey = new ModifierKey()
                {
                    Type = ModifierKeyEntityType.GameObject,
                    Id = (int)tmp.Key,
                    Source = key.Source,
                };
                // The same ModifierItem instance is passed for every building; no copy is made
                // here.
                ModifierHandler.Add(modifierKey, type, item);
            }
        }

        private void AddOrUpdateAllBuildings(ModifierKey key, ModifierType type, ModifierItem item)
        {
            // Performs the same expansion as AddAllBuildings and differs only in the handler call.
            var dictionary = Globals.GameObjects.Buildings;
            for (var i = 0; i < dictionary.Count; i++)
            {
                var tmp = dictionary.ElementAt(i);
                var modifierKey = new ModifierKey()
                {
                    Type = ModifierKeyEntityType.GameObject,
                    Id = (int)tmp.Key,
                    Source = key.Source,
                };
                ModifierHandler.AddOrUpdate(modifierKey, type, item);
            }
        }

        /// <summary>
        /// Adds the item under a GameObject key for each building whose definition passes
        /// IsUnitProductionBuilding.
        /// </summary>
        private void AddProductionBuildings(ModifierKey key, ModifierType type, ModifierItem item)
        {
            var dictionary = Globals.GameObjects.Buildings;
            for (var i = 0; i < dictionary.Count; i++)
            {
                var tmp = dictionary.ElementAt(i);

                // Buildings that fail the check get no key, so if no building matches, the handler
                // is never called.
                if (!tmp.Value.IsUnitProductionBuilding()) continue;

                var modifierKey = new ModifierKey()
                {
                    Type = ModifierKeyEntityType.GameObject,
                    Id = (int)tmp.Key,
                    Source = key.Source,
                };
                ModifierHandler.Add(modifierKey, type, item);
            }
        }

        private void AddOrUpdateProductionBuildings(ModifierKey key, ModifierType type, ModifierItem item)
        {
            // Uses the same production filter as AddProductionBuildings but forwards each key to
            // the handler's AddOrUpdate.
            var dictionary = Globals.GameObjects.Buildings;
            for (var i = 0; i < dictionary.Count; i++)
            {
                var tmp = dictionary.ElementAt(i);

                if (!tmp.Value.IsUnitProductionBuilding()) continue;

                var modifierKey = new ModifierKey()
                {
                    Type = ModifierKeyEntityType.GameObject,
                    Id = (int)tmp.Key,
                    Source = key.Source,
                };
                ModifierHandler.AddOrUpdate(modifierKey, type, item);
            }
        }

        /// <summary>
        /// Adds the item under a GameObject key for each building whose definition passes
        /// IsDefenseBuilding, keeping the incoming Source.
        /// </summary>
        private void AddDefensivelBuildings(ModifierKey key, ModifierType type, ModifierItem item)
        {
            var dictionary = Globals.GameObjects.Buildings;
            for (var i = 0; i < dictionary.Count; i++)
            {
                var tmp = dictionary.ElementAt(i);

                if (!tmp.Value.IsDefenseBuilding()) continue;

                var modifierKey = new ModifierKey()
                {
                    Type = ModifierKeyEntityType.GameObject,
                    Id = (int)tmp.Key,
                    Source = key.Source,
                };
                ModifierHandler.Add(modifierKey, type, item);
            }
        }

        private void AddOrUpdateDefensiveBuildings(ModifierKey key, ModifierType type, ModifierItem item)
        {
            // Uses the same defense filter as AddDefensivelBuildings but forwards each key to the
            // handler's AddOrUpdate.
            var dictionary = Globals.GameObjects.Buildings;
            for (var i = 0; i < dictionary.Count; i++)
            {
                var tmp = dictionary.ElementAt(i);

                if (!tmp.Value.IsDefenseBuilding()) continue;

                var modifierKey = new ModifierKey()
                {
                    Type = ModifierKeyEntityType.GameObject,
                    Id = (int)tmp.Key,
                    Source = key.Source,
                };
                ModifierHandler.AddOrUpdate(modifierKey, type, item);
            }
        }
    }
}
