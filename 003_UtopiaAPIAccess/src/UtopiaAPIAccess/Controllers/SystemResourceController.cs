using System;
using System.Threading.Tasks;
using System.Net.Http;
using BelsaVan.Utilities;
using BelsaVan.Classes;

namespace UtopiaAPIAccess.Controllers
{
    /// <summary>
    /// Probes whether a configured endpoint answers. It is the only controller here that sets
    /// AllowAnonymous.
    /// </summary>
    public class SystemResourceController :  ControllerBase
    {
        #region Constructors

        public SystemResourceController() : base("api/SystemResource")
        {
            
        }
        #endregion

        #region Properties

        protected override bool AllowAnonymous => true;

        #endregion
        /// <summary>
        /// Checks whether the endpoint URL pointing to this api is a valid api.
        /// Utilized for tutorialization and configuration purposes.
        /// </summary>
        /// <param name="requestTimeout"></param>
        /// <returns></returns>
        public async Task<bool> CheckConfigurationAsync(TimeSpan? requestTimeout = null)
        {
            var queryString = "/Configuration";
            try
            {
                await SendAsync(HttpMethod.Get, queryString, requestTimeout: requestTimeout);
                return true;
            }
            catch 
            {
                return false;
            }
        }
    }
}
