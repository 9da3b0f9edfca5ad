/*
 * Village map global model that adds no members or logic beyond its base class.
 */
namespace Multiverse.LORLEDOR.Map.Village {
    public class VillageMapGlobalModel : MapGlobalModelBase {
        public VillageMapGlobalModel () {

        }
    }
}
