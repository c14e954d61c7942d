/*
 * Encodes session-establishment requests by adding the request's authorization data to the base
 * encoder's ParametersEncrypted collection under key "a".
 */
namespace Solmetix.Data.Online
{
    public class EncodeRequestParametersEstablishSession : EncodeRequestParameters 
    {
        public EncodeRequestParametersEstablishSession(string encryptionKey, IEstablishSessionRequest request) : base(encryptionKey, request)
        {

        }

        /// <summary>
        /// Reads the request passed here, which need not be the one given to the constructor.
        /// </summary>
        public void AddParameters(IEstablishSessionRequest request)
        {   
            ParametersEncrypted.Add("a", request.AuthorizationData); // "authorizationData"
        }
    }
}
