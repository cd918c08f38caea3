/*
 * Defines profiles as named, typed item lists per account, and how they attach to nodes. Profile
 * lists its items. NodeProfileRequest links a profile ID to a node ID. NodeProfile reports the
 * profile found on a node, whether it is inherited, and a second, nullable node ID. ProfileItem
 * carries one item's definition together with a value and its presets. ProfileItemPresetValue is
 * one ordered preset value.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class Profile
    {
        /// <summary>
        /// Int32 is the same type as int used elsewhere, so these IDs match the int AccountID
        /// fields in other classes.
        /// </summary>
        [JsonProperty("id")]
        public Int32 Id { get; set; }

        [JsonProperty("accountID")]
        public Int32 AccountID { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("isDeleted")]
        public bool IsDeleted { get; set; }

        [JsonProperty("profileItems")]
        public List<ProfileItem> ProfileItems { get; set; }
    }

    public class NodeProfileRequest
    {
        [JsonProperty("profileID")]
        public int ProfileID { get; set; }

        [JsonProperty("nodeID")]
        public long NodeID { get; set; }
    }

    public class NodeProfile
    {
        /// <summary>
        /// Nullable here, unlike in NodeProfileRequest, so the reported profile ID may be missing.
        /// </summary>
        [JsonProperty("profileID")]
        public int? ProfileID { get; set; }

        [JsonProperty("nodeID")]
        public long NodeID { get; set; }

        [JsonProperty("accountID")]
        public Int32 AccountID { get; set; }

        [JsonProperty("profileName")]
        public string ProfileName { get; set; }

        [JsonProperty("profileItems")]
        public List<ProfileItem> ProfileItems { get; set; }

        [JsonProperty("inherited")]
        public bool Inherited { get; set; }

        [JsonProperty("profileNodeId")]
        public long? ProfileNodeId { get; set; }
    }

    public class ProfileItem
    {
        [JsonProperty("id")]
        public Int32 Id { get; set; }

        [JsonProperty("accountID")]
        public Int32 AccountID { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public ProfileItemTypeEnum Type { get; set; }

        /// <summary>
        /// Value is a string for every item type, so non-text values travel as text and are told
        /// apart only by Type.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("required")]
        public bool Required { get; set; }

        /// <summary>
        /// Id, JoinID and ValueID are not nullable, so a missing key leaves them at zero, while
        /// Position, PresetValueID, ProfileID and VisibleDecimalPlaces stay null.
        /// </summary>
        [JsonProperty("joinID")]
        public Int32 JoinID { get; set; }

        [JsonProperty("valueID")]
        public long ValueID { get; set; }

        [JsonProperty("include")]
        public bool Include { get; set; }

        [JsonProperty("position")]
        public Int32? Position { get; set; }

        [JsonProperty("presetValueID")]
        public Int32? PresetValueID { get; set; }

        /// <summary>
        /// Each preset carries its own Order; nothing here sorts this list by it.
        /// </summary>
        [JsonProperty("presetValues")]
        public List<ProfileItemPresetValue> PresetValues { get; set; }

        [JsonProperty("hiddenCharacterID")]
        public Int64? HiddenCharacterID { get; set; }

        [JsonProperty("hiddenCharacters")]
        public ProfileItemHiddenCharacterConfiguration HiddenCharacters { get; set; }

        [JsonProperty("isVisible")]
        public bool IsVisible { get; set; }

        [JsonProperty("isDeleted")]
        public bool IsDeleted { get; set; }

        [JsonProperty("profileID")]
        public Int32? ProfileID { get; set; }

        /// <summary>
        /// Nullable, so null stays distinct from zero decimal places.
        /// </summary>
        [JsonProperty("visibleDecimalPlaces")]
        public Int32? VisibleDecimalPlaces { get; set; }
    }

    public class ProfileItemPresetValue
    {
        [JsonProperty("id")]
        public Int32 Id { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("order")]
        public Int32 Order { get; set; }
    }
}
