/*
 * Builds two diameter-keyed criteria tables, sewage and storm, from one shared table of full-flow
 * rates when the class is first used. GetCriteria picks a table by type name and returns the
 * matching criteria or null.
 */
using System;
using System.Collections.Generic;

namespace WastewaterCalc
{
    public static class PipeLookups
    {
        public static readonly Dictionary<int, PipeCriteria> SewagePipeCriteria;
        public static readonly Dictionary<int, PipeCriteria> StormPipeCriteria;

        /// <summary>
        /// Each key becomes DiameterD and each value becomes FullFlowQ_m3_sec in both tables, so an
        /// entry added here appears in each.
        /// </summary>
        private static readonly Dictionary<int, double> CommonFlowRates = new Dictionary<int, double>
        {
            {100, 0.004958}, {125, 0.00840}, {150, 0.0147}, {200, 0.0320}, {250, 0.0570},
            {300, 0.0930}, {350, 0.1410}, {400, 0.2011}, {450, 0.2770}
        };

        static PipeLookups()
        {
            SewagePipeCriteria = new Dictionary<int, PipeCriteria>();
            StormPipeCriteria = new Dictionary<int, PipeCriteria>();
            
            // Initialize Sewage Pipe Criteria
            foreach (var kvp in CommonFlowRates)
            {
                // Each table gets its own PipeCriteria objects, so changing one table's entry
                // leaves the other table unchanged.
                SewagePipeCriteria.Add(kvp.Key, new PipeCriteria { DiameterD = kvp.Key, FullFlowQ_m3_sec = kvp.Value });
            }
            
            // Initialize Storm Pipe Criteria
            foreach (var kvp in CommonFlowRates)
            {
                StormPipeCriteria.Add(kvp.Key, new PipeCriteria { DiameterD = kvp.Key, FullFlowQ_m3_sec = kvp.Value });
            }
        }
        
        /// <summary>
        /// Type matching ignores case, and a null type throws NullReferenceException. For example,
        /// ("storm", 150) returns flow 0.0147, while ("Sewage", 175) or an unknown type returns
        /// null.
        /// </summary>
        public static PipeCriteria GetCriteria(string type, int diameter)
        {
            if (type.Equals("SEWAGE", StringComparison.OrdinalIgnoreCase) && SewagePipeCriteria.TryGetValue(diameter, out var seweragePipeCriteria))
                return seweragePipeCriteria;
            if (type.Equals("STORM", StringComparison.OrdinalIgnoreCase) && StormPipeCriteria.TryGetValue(diameter, out var stormPipeCriteria))
                return stormPipeCriteria;
            return null; // Return null if not found
        }
    }
}
