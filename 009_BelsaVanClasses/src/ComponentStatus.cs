/*
 * Records a running component by type, machine and name, with its reported version and a command.
 * A separate history entry holds that component's last healthy check-in, its status and its last
 * fatal error, and points to the component through ComponentStatusId.
 */
using System;
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class ComponentStatus
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("type")]
        public Enums.ComponentTypeEnum Type { get; set; }

        [JsonProperty("command")]
        public Enums.ComponentCommandEnum Command { get; set; }

        [JsonProperty("machineName")]
        public string MachineName { get; set; }

        [JsonProperty("machineIdentifier")]
        public string MachineIdentifier { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The C# name differs from the JSON key "version"; the attribute keeps the wire name.
        /// </summary>
        [JsonProperty("version")]
        public string ComponentVersion { get; set; }
    }

    public class ComponentStatusHistory
    {
        /// <summary>
        /// History ids are strings, while the component id they point to is a long.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("componentStatusId")]
        public long ComponentStatusId { get; set; }

        /// <summary>
        /// The JSON key lastHealthyCheckIn binds to CheckInTime, and no UTC converter is attached.
        /// </summary>
        [JsonProperty("lastHealthyCheckIn")]
        public DateTime CheckInTime { get; set; }

        [JsonProperty("status")]
        public Enums.ComponentStatusHistoryEnum Status { get; set; }

        [JsonProperty("lastFatalErrorMessage")]
        public string LastFatalErrorMessage { get; set; }
    }
}
