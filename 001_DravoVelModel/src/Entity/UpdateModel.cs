/*
 * Update state: the server detail in Data, plus Progress, Status text, and downloaded and total
 * sizes as ints. Holding the sizes as int limits each to int.MaxValue.
 */
using System;

namespace DravoVel.Model.Entity
{
    public class UpdateModel
    {
        public UpdateModelDetail Data { get; set; }

        public int Progress { get; set; }

        public string Status { get; set; }

        public int DownloadSize { get; set; }

        public int TotalSize { get; set; }
    }
    public class UpdateModelDetail
    {
        /// <summary>
        /// fileLenth is a float with a separate unit string, so its meaning depends on unit.
        /// </summary>
        public float fileLenth { get; set; }

        public string newVersion { get; set; }
        
        public string unit { get; set; }

        public int level { get; set; }

        public bool update { get; set; }

        public string name { get; set; }

        public string object2name { get; set; }
    }
}
