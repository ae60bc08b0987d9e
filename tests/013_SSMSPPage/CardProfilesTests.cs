/*
 * Checks that initializing the card profile page against a seeded database keeps only map entries
 * whose profile still exists and refreshes their names from the database.
 */
using System.Collections.Generic;
using System.Linq;
using SSMS.PPage.Controls;
using SSMS.Schema.Nodes;
using WELNETEC.CommonResources.Interfaces;
using Xunit;

namespace Tests.PPage
{
    public class CardProfilesTests
    {
        [Fact]
        public void CardProfileMapShowsEachMappedProfileUnderItsDatabaseName()
        {
            // Two profiles are seeded, and only Staff (pk 1) gets a field row.
            const string profiles = @"
INSERT INTO CardProfile (pk, Name, ChangeFlags, IsDeleted) VALUES (1, N'Staff', 0, 0), (2, N'Visitor', 0, 0);
INSERT INTO CardProfileField (CardProfile_fk, FieldType, StartPos, FieldLength, InputFormat, ChangeFlags, IsDeleted)
VALUES (1, 1, 1, 8, 0, 0, 0);";
            using (var db = new SqlServerStandIn(profiles))
            using (var page = new CardProfiles())
            {
                // One entry points at pk 2 with a stale name, and the other at pk 9, which is not
                // in the database.
                var map = new List<MapCardProfile>
                {
                    new MapCardProfile { CardProfilePk = 2, CardProfileName = "Renamed since", CustomerCode = 7 },
                    new MapCardProfile { CardProfilePk = 9, CardProfileName = "Deleted since", CustomerCode = 8 },
                };

                page.Initialize(new ClientService(db.ConnectionString), map, false, true, new List<CardFormat>());

                // The pk 9 entry is expected to leave the map and pk 2 to take the database name
                // Visitor, so one row remains.
                Assert.Equal(1, page.Count);
                Assert.Equal(new[] { "Visitor" }, map.Select(m => m.CardProfileName));
            }
        }
    }
}
