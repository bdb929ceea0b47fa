/*
 * Request record pairing an Id and an OutlookCommand with an email path, plus a knowledge-base
 * flag that defaults to false.
 */
using DravoVel.Model.Data;

namespace DravoVel.Model.Entity
{
    public class OutlookModel
    {
        public string Id { get; set; }
        public OutlookCommand OCommand { get; set; }

        public string EmailPath { get; set; }

        public bool IsUseKB { get; set; } = false;

    }
}
