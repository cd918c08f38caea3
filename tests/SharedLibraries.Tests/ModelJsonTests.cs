/*
 * Checks how the BelsaVan model classes map to and from JSON with Newtonsoft: dates are converted
 * to UTC, the SearchRequest subclass is chosen from searchType, and an old portfolio field fills
 * the collection field of UserPreferences.
 */
using System;
using BelsaVan.Classes;
using BelsaVan.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SharedLibraries.Tests
{
    public class ModelJsonTests
    {
        [Fact]
        public void DatesAreReadAndWrittenInUtc()
        {
            // createdOn carries a +02:00 offset, while lastAccessedOn carries none.
            var session = JsonConvert.DeserializeObject<UserSession>("{\"createdOn\":\"2024-03-05T10:20:30+02:00\",\"lastAccessedOn\":\"2024-03-05T08:00:00\"}");

            // 10:20:30 at +02:00 is 08:20:30 UTC; the offset-less 08:00:00 stays 08:00:00 and is
            // only marked UTC, not shifted from local time.
            Assert.Equal(new DateTime(2024, 3, 5, 8, 20, 30, DateTimeKind.Utc), session.CreatedOn);
            Assert.Equal(DateTimeKind.Utc, session.CreatedOn.Kind);
            Assert.Equal(new DateTime(2024, 3, 5, 8, 0, 0, DateTimeKind.Utc), session.LastAccessedOn);
            // Written back with a Z suffix and the camel-case property name.
            Assert.Contains("\"createdOn\":\"2024-03-05T08:20:30Z\"", JsonConvert.SerializeObject(session));

            // A null date stays null both ways and is written as an explicit JSON null rather than
            // left out.
            var filter = JsonConvert.DeserializeObject<AuditLogFilterRequest>("{\"startDate\":null}");
            Assert.Null(filter.StartDate);
            Assert.Equal(JTokenType.Null, JObject.Parse(JsonConvert.SerializeObject(filter))["startDate"].Type);
        }

        [Fact]
        public void SearchRequestIsCreatedFromItsSearchType()
        {
            // searchType is sent as the enum's integer value, so the JSON follows whatever numbers
            // the enum holds.
            var smart = JsonConvert.DeserializeObject<SearchRequest>("{\"searchType\":" + (int)SearchType.SmartSearch + ",\"orderBy\":0}");
            var afterJson = "{\"searchType\":" + (int)SearchType.DefaultSearchAfter + ",\"searchAfter\":[\"x\",3]}";
            var after = JsonConvert.DeserializeObject<SearchRequest>(afterJson);

            Assert.IsType<SmartSearchRequest>(smart);
            var searchAfter = Assert.IsType<DefaultSearchAfterRequest>(after);
            Assert.Equal(2, searchAfter.SearchAfter.Count);
            // With no searchType at all, the default request type is produced.
            Assert.IsType<DefaultSearchRequest>(JsonConvert.DeserializeObject<SearchRequest>("{}"));
        }

        [Fact]
        public void UserPreferencesTakeTheOldPortfolioAsCollection()
        {
            var old = JsonConvert.DeserializeObject<UserPreferences>("{\"defaultPortfolioID\":17,\"useStoreArea\":true}");
            // When both fields are present, the explicit defaultCollectionID wins: 5, not 17.
            var both = JsonConvert.DeserializeObject<UserPreferences>("{\"defaultPortfolioID\":17,\"defaultCollectionID\":5}");

            Assert.Equal(17, old.DefaultCollectionID);
            Assert.True(old.UseStoreArea);
            Assert.Equal(5, both.DefaultCollectionID);
        }
    }
}
