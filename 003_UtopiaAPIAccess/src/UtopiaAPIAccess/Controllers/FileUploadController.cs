/*
 * Drives file uploads. A JSON request announces the files and returns upload responses; chunks are
 * then sent by PUT with their position in the query, and DELETE removes an upload by node ID and
 * upload identifier.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BelsaVan.Classes;

namespace UtopiaAPIAccess.Controllers
{
    public class FileUploadController : ControllerBase
    {
        public FileUploadController() : base("api/FileUpload") { }

        public async Task<List<UploadFileResponse>> RequestFileUploadAsync(List<UploadRequest> uploadRequests, TimeSpan? requestTimeout = null)
        {
            return await SendAsync<List<UploadFileResponse>>(HttpMethod.Post, toBeJSON: uploadRequests, requestTimeout: requestTimeout);
        }

        public async Task UploadChunkAsync(string id, string uploadIdentifier, long index, bool complete, byte[] chunk, TimeSpan? requestTimeout = null)
        {
            // The chunk goes as raw byte content and complete is written as True or False, so
            // chunk 3 of upload u for id n gives ?id=n&uploadIdentifier=u&index=3&complete=False.
            string urlExtension = $"?id={id}&uploadIdentifier={uploadIdentifier}&index={index}&complete={complete}";
            await SendAsync(HttpMethod.Put, urlExtension: urlExtension, byteContent: chunk, requestTimeout: requestTimeout);
        }

        public async Task DeleteAsync(string nodeID, string uploadIdentifier, TimeSpan? requestTimeout = null)
        {
            string urlExtension = $"?id={nodeID}&uploadIdentifier={uploadIdentifier}";
            await SendAsync(HttpMethod.Delete, urlExtension: urlExtension, requestTimeout: requestTimeout);
        }
    }
}
