/*
 * Ranks types by how many design smells they carry. Hotspots.compute tallies each item of the four
 * smell lists against the type it names, keeping one HotspotItem per type in a dictionary along
 * with a description of every smell. It then sums the four counters into hotspotScore and appends
 * the items to hotspotItemList. HotspotItem.CompareTo orders higher scores first, so sorting that
 * list puts the most affected types at the top.
 */
using TelteRex.DesignSmellsNS;
using System;
using System.Collections.Generic;

namespace TelteRex
{
    public class HotspotItem:IComparable
    {
        public HotspotItem(SourceModel.SM_Type type) 
        {
            this.nsName = type.getNamespace().getName();
            this.typeName = type.getName();
            this.absSmellsCount = 0;
            this.encSmellsCount = 0;
            this.modSmellsCount = 0;
            this.hieSmellsCount = 0;
            this.hotspotScore = 0;
            this.isHotspot = false;
            this.description = new List<SmellDescriptionItem>();
        }
        public int absSmellsCount { get; set; }
        internal void addDescription(SmellDescriptionItem item)
        {
            description.Add(item);
        }
        public List<SmellDescriptionItem> description { get; set; } 
        public string nsName { get; set; }
        public string typeName { get; set; }
        public int encSmellsCount { get; set; }
        public int modSmellsCount { get; set; }
        public int hieSmellsCount { get; set; }
        public int hotspotScore { get; set; }
        /// <summary>
        /// Every smell counts 1 whatever its kind, e.g. 2 abstraction smells and 1 hierarchy smell
        /// give a score of 3.
        /// </summary>
        internal void computeHotspotScore()
        {
            hotspotScore = absSmellsCount + encSmellsCount +  modSmellsCount + hieSmellsCount;
        }

        /// <summary>
        /// Reverses the usual order: a higher score compares as smaller, so List.Sort places it
        /// earlier. For scores 5 and 2, the item with 5 returns -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            HotspotItem thatObj = obj as HotspotItem;
            if (this.hotspotScore < thatObj.hotspotScore)
            {
                return 1;
            }
            if (this.hotspotScore > thatObj.hotspotScore)
            {
                return -1;
            }
            return 0;
        }


        public bool isHotspot { get; set; }
    }

    class Hotspots
    {
        /// <summary>
        /// Tags that computeHotspot uses to choose which counter to raise.
        /// </summary>
        const int ABS_SMELLS = 1;
        const int ENC_SMELLS = 2;
        const int MOD_SMELLS = 3;
        const int HIE_SMELLS = 4;

        /// <summary>
        /// Keyed by the SM_Type object taken from each DesignSmellItem, so all smells naming the
        /// same type key merge into one HotspotItem.
        /// </summary>
        Dictionary<SourceModel.SM_Type, HotspotItem> dictionary = new Dictionary<SourceModel.SM_Type, HotspotItem>();
        List<HotspotItem> hotspotItemList = new List<HotspotItem>();

        internal void compute(DesignSmells designSmells)
        {
            
            foreach(DesignSmellItem item in designSmells.getAbstractionSmellList())
            {
                computeHotspot(item, ABS_SMELLS);
            }

            foreach (DesignSmellItem item in designSmells.getEncapsulationSmellList())
            {
                computeHotspot(item, ENC_SMELLS);
            }

            foreach (DesignSmellItem item in designSmells.getModularizationSmellList())
            {
                computeHotspot(item, MOD_SMELLS);
            }

            foreach (DesignSmellItem item in designSmells.getHierarchySmellList())
            {
                computeHotspot(item, HIE_SMELLS);
            }

            // hotspotItemList is appended to on every call, and clearAll empties both the list
            // and the dictionary.
            foreach (KeyValuePair<SourceModel.SM_Type, HotspotItem> item in dictionary) 
            {
                item.Value.computeHotspotScore();
                hotspotItemList.Add(item.Value);
            }
            
        }

        private void computeHotspot(DesignSmellItem item, int smellType)
        {
            HotspotItem aHotspotItem;
            // item.type must not be null, since Dictionary throws ArgumentNullException for a null
            // key.
            if (dictionary.ContainsKey(item.type))
            {
                aHotspotItem = dictionary[item.type];
            }
            else 
            {
                aHotspotItem = new HotspotItem(item.type);
                dictionary[item.type] = aHotspotItem;
            }
            if (smellType == ABS_SMELLS) 
            {
                aHotspotItem.absSmellsCount += 1;
            }
            if (smellType == ENC_SMELLS)
            {
                aHotspotItem.encSmellsCount += 1;
            }
            if (smellType == MOD_SMELLS)
            {
                aHotspotItem.modSmellsCount += 1;
            }
            if (smellType == HIE_SMELLS)
            {
                aHotspotItem.hieSmellsCount += 1;
            }

            // Every smell adds exactly one description entry, besides raising one counter, so the
            // description count matches the score the counters sum to.
            aHotspotItem.addDescription(new SmellDescriptionItem(item.smellName,
                SmellConstants.getSmellCauseDescription(item.cause),
                item.instances));
        }

        internal List<HotspotItem> getHotspotItems()
        {
            return hotspotItemList;
        }


        internal void clearAll()
        {
            hotspotItemList.Clear();
            dictionary.Clear();
        }
    }
}
