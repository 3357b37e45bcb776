/*
 * Row type for the NearbyVillage table, holding one nearby-village setting linked to its owning
 * village through CurrentVillageId.
 */
using SQLite;
using System;

namespace IxmeTor.Core
{
    [Table("NearbyVillage")]
    public class NearbyVillage
    {
        [PrimaryKey, AutoIncrement, Column("_id")]
        public int DBId { get; set; }

        public Guid  Id { get; set; }

        public bool IsInclude { get; set; }

        public string Name { get; set; }

        public Guid CurrentVillageId { get; set; }
    }
}
