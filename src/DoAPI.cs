/*
 * Wraps a remote HTTP API behind one class. Each public or private wrapper builds a query string
 * from its arguments, stores a remote method name in a shared field, and hands the string to one
 * request routine. That routine adds the client id, the output format and a SHA-1 signature, then
 * sends the request by GET or POST to the versioned base URL. It returns the response body as a
 * string, or an empty string when sending or reading fails. Credentials come from the constructor
 * or from Login, which parses them out of an XML reply. Every wrapper blocks until the reply
 * arrives, and the last raw body stays readable through Output.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Windows.Data.Xml.Dom;
using Windows.Security.Cryptography.Core;

namespace Tordatro
{
    /// <summary>
    /// Holds one client's connection settings in mutable fields that every call shares. A wrapper
    /// writes the remote method name, and the request routine reads it later. Calls on one instance
    /// must not overlap, because each call overwrites the method name and the last output before
    /// the other has finished with them.
    /// </summary>
    public class DoAPI
    {
        /// <summary>
        /// Client id, sent as the key parameter and placed first in the signature input. It stays
        /// empty until the two-argument constructor accepts it or Login stores the value returned
        /// by the remote side.
        /// </summary>
        private string _clientId = "";

        /// <summary>
        /// Secret that is never sent as a parameter of its own. It only enters the SHA-1 signature
        /// input, where it is placed last, after the method name.
        /// </summary>
        private string _clientSecret = "";

        private string _params = "";

        /// <summary>
        /// Sent as the output parameter and also used by the request routine to decide what to
        /// return. Only json, xml, serialized and return hand back the body; any other value gives
        /// an empty string.
        /// </summary>
        private string _responseFormat = "xml";

        /// <summary>
        /// Remote method name. Each wrapper overwrites it just before calling the request routine,
        /// which uses it both as the last URL path segment and inside the signature input.
        /// </summary>
        private string _method = "";

        /// <summary>
        /// Lower-cased and compared against get and post. With any other value the request URL is
        /// never assigned and stays empty.
        /// </summary>
        private string _httpMethod = "GET";

        /// <summary>
        /// Read only by the two constructors to build the /v1/ segment of the base URL. Changing it
        /// after construction does not change the URL already built.
        /// </summary>
        private string _version = "1";

        /// <summary>
        /// Holds only the host at declaration. The constructors append /v, the version and a
        /// trailing slash, so method names can later be concatenated directly onto it.
        /// </summary>
        private string _apiUrl = "https://api.mandoocms.example";

        /// <summary>
        /// When true, the request routine replaces the Content-Type of the received response
        /// content for the json, xml and serialized formats. The string returned to the caller is
        /// the same either way.
        /// </summary>
        private bool _includeOutHeader = false;

        /// <summary>
        /// Raw body of the latest response. It is reset to null at the start of each request and
        /// stays null when sending, the status check or reading fails.
        /// </summary>
        private string _output = null;

        /// <summary>
        /// Parámetros pasados en cadena GET.
        /// </summary>
        public string Params
        {
            get { return _params; }
            set { _params = value; }
        }

        /// <summary>
        /// URL del servicio de Tordatro.
        /// </summary>
        public string ApiUrl
        {
            // Setting this replaces the whole versioned base built by the constructor. A new value
            // therefore needs its own version segment and trailing slash, because the method name
            // is appended with no separator: host/v1/ plus login gives host/v1/login.
            get { return _apiUrl; }
            set { _apiUrl = value; }
        }

        /// <summary>
        /// Establece el formato de la salida de los datos.
        /// </summary>
        public string ResponseFormat
        {
            // Compared case-sensitively by the request routine's switch, so JSON or Xml falls to
            // the default branch and the call returns an empty string even though the body was
            // received.
            get { return _responseFormat; }
            set { _responseFormat = value; }
        }

        /// <summary>
        /// Establece o obtiene el método actual.
        /// </summary>
        public string Method
        {
            // Any value set here lasts only until the next wrapper call, which assigns its own
            // remote method name before sending.
            get { return _method; }
            set { _method = value; }
        }

        /// <summary>
        /// Obtiene el último output.
        /// </summary>
        public string Output
        {
            // Unlike the return value of the wrappers, this keeps the received body even when
            // ResponseFormat is not one of the recognised values.
            get { return _output; }
            set { _output = value; }
        }

        /// <summary>
        /// Establece el método HTTP de llamada al API
        /// </summary>
        public string HttpMethod
        {
            // Lower-cased before comparison, so POST and Post also select the form-encoded body,
            // and GET and Get select the query-in-URL form.
            get { return _httpMethod; }
            set { _httpMethod = value; }
        }

        /// <summary>
        /// Imprime la cabecera del output
        /// </summary>
        public bool OutputHeader
        {
            get { return _includeOutHeader; }
            set { _includeOutHeader = value; }
        }

        /// <summary>
        /// Keeps the credentials only when neither argument is the empty string. Otherwise both
        /// fields stay empty and the instance can still obtain them through Login. A null argument
        /// passes the check and is stored as null.
        /// </summary>
        public DoAPI(string clientId, string clientSecret)
        {
            if (clientId != "" && clientSecret != "")
            {
                _clientId = clientId;
                _clientSecret = clientSecret;
            }
            // Turns the host into the versioned base ending in /v1/. The trailing slash lets the
            // request routine append method names directly.
            _apiUrl = _apiUrl + "/v" + _version + "/";
        }

        /// <summary>
        /// Leaves both credentials empty. Requests are then signed with an empty id and secret
        /// until Login succeeds and stores real values.
        /// </summary>
        public DoAPI()
        {
            _apiUrl = _apiUrl + "/v" + _version + "/";
        }

        /// <summary>
        /// Devuelve las credenciales de un usuario dado el usuario y la contraseña.
        /// </summary>
        /// <param name="user">Nombre de usuario o correo electrónico.</param>
        /// <param name="password">Contraseña del usuario.</param>
        /// <returns></returns>
        public bool Login(string user, string password)
        {
            // Any exception in the block ends in the catch and returns false. This includes a
            // failed request, whose empty reply cannot be parsed, a reply that is not XML, and a
            // missing element.
            try
            {
                // Invoca al servidor papá para que te proporcione las claves de acceso
                string _params = "user=" + WebUtility.UrlEncode(user);
                // WebUtility.UrlEncode turns spaces into plus signs and escapes reserved
                // characters. A password containing & or = therefore stays a single value instead
                // of splitting the query.
                _params = _params + "&pass=" + WebUtility.UrlEncode(password);
                // Must be set before the call, because the request routine reads the method name
                // from this field for both the URL and the signature.
                _method = "login";

                XmlDocument xd = new XmlDocument();
                // The login request is signed with whatever credentials the instance holds at this
                // moment, which are empty after the parameterless constructor. When the request
                // fails, the routine returns an empty string and this parse throws into the catch.
                xd.LoadXml(Call_Tordatro_Api_V1(_params));

                // Expects a nodes root that holds a node element. If it is absent,
                // SelectSingleNode returns null and the next line throws, which the catch turns
                // into false.
                var node = xd.SelectSingleNode("/nodes/node");
                // Once both values are stored, every later request from this instance is keyed and
                // signed with the returned pair.
                _clientId = node.SelectSingleNode("client_id").InnerText;
                _clientSecret = node.SelectSingleNode("client_secret").InnerText;

                return true;
            }
            catch
            {
                // The cause of the failure is discarded and the caller only sees false.
                // doAccount_Login sends the same credentials and returns the raw body instead of
                // parsing it.
                return false;
            }
        }
        #region MAILING

        /// <summary>
        /// Obtiene los grupos de suscriptores. 0 - Sin agrupar. Puede recibir hasta 30 como máximo.
        /// </summary>
        /// <returns>Listado de grupos</returns>
        public string doMail_Groups(int[] ids)
        {
            // Starts from ids=0, so a null or empty array still sends a value instead of omitting
            // the key.
            string _params = "ids=0";
            if (ids != null && ids.Length > 0)
            {
                // Ids are joined with semicolons: {3, 7, 12} becomes ids=3;7;12. The number of ids
                // is not checked here.
                _params = "ids=" + string.Join(";", ids);
            }
            _method = "doMail_Groups";
            return Call_Tordatro_Api_V1(_params);
        }

        /// <summary>
        /// Obtiene los grupos de suscriptores. 0 - Sin agrupar. Puede recibir hasta 30 como máximo.
        /// </summary>
        /// <returns>XmlDocument</returns>
        public string doMail_Group_Subscribers(int[] ids)
        {
            // Uses the same ids rule as doMail_Groups: a null or empty array sends ids=0, and
            // otherwise a semicolon-joined list is sent.
            string _params = "ids=0";
            if (ids != null && ids.Length > 0)
            {
                _params = "ids=" + string.Join(";", ids);
            }
            _method = "doMail_Group_Subscribers";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doMail_AddGroup(string title)
        {
            // A null or empty title still sends the key with no value, title=, so the parameter is
            // present either way.
            string _params = "title=";
            if (title != null && title != "")
            {
                _params = "title=" + WebUtility.UrlEncode(title);
            }
            _method = "doMail_AddGroup";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doMail_UpdateGroup(int id, string title)
        {
            string _params = "title=";
            if (title != null && title != "")
            {
                _params = "title=" + WebUtility.UrlEncode(title);
            }
            // The id is only added when positive, after the title. Id 4 with the title Clientes
            // VIP gives title=Clientes+VIP&id=4, and id 0 sends the title alone.
            if (id > 0)
            {
                _params += "&id=" + id;
            }
            _method = "doMail_UpdateGroup";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doMail_DeleteGroup(int id)
        {
            // With a non-positive id the request goes out with no parameters beyond key, output
            // and sign.
            string _params = "";
            if (id > 0)
            {
                _params = "id=" + id;
            }
            _method = "doMail_DeleteGroup";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doMail_AddSubscriber(string email)
        {
            // A null or empty email leaves the parameter string empty, so only the authentication
            // fields are sent.
            string _params = "";
            if (email != null && email != "")
            {
                _params = "email=" + WebUtility.UrlEncode(email);
            }
            _method = "doMail_AddSubscriber";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doMail_IsSubscriber(string email)
        {
            // The reply is returned as received. Interpreting whether the address is subscribed is
            // left to the caller.
            string _params = "";
            if (email != null && email != "")
            {
                _params = "email=" + WebUtility.UrlEncode(email);
            }
            _method = "doMail_IsSubscriber";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doMail_GetSubscriber(int id, string email)
        {
            // 1=1 is a placeholder first pair, so both optional pieces can always begin with &. Id
            // 5 and no email give 1=1&id=5, and neither argument gives just 1=1.
            string _params = "1=1";
            if (id > 0)
            {
                _params = _params + "&id=" + id;
            }
            if (email != null && email != "")
            {
                _params = _params + "&email=" + WebUtility.UrlEncode(email);
            }
            _method = "doMail_GetSubscriber";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doMail_DeleteSubscriber(int id)
        {
            // Uses the positive-id rule shared by the delete and get methods: zero or a negative
            // id sends no id at all.
            string _params = "";
            if (id > 0)
            {
                _params = "id=" + id;
            }
            _method = "doMail_DeleteSubscriber";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doMail_DeleteSubscriberEmail(string email)
        {
            // Deletes by address rather than by id. The address is URL-encoded and omitted when
            // null or empty.
            string _params = "";
            if (email != null && email != "")
            {
                _params = "email=" + WebUtility.UrlEncode(email);
            }
            _method = "doMail_DeleteSubscriberEmail";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doMail_AddSubscriberToGroup(int id, string users)
        {
            // The group id is included only when positive. The users string is appended verbatim,
            // without URL encoding. With a non-positive id the string begins with &users=.
            string _params = "";
            if (id > 0)
            {
                _params = "id=" + id;
            }
            if (users != null && users != "")
            {
                _params = _params + "&users=" + users;
            }
            _method = "doMail_AddSubscriberToGroup";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doMail_RemoveSubscriberToGroup(int id, string users)
        {
            // Mirrors doMail_AddSubscriberToGroup with the same parameter rules; only the remote
            // method name differs.
            string _params = "";
            if (id > 0)
            {
                _params = "id=" + id;
            }
            if (users != null && users != "")
            {
                _params = _params + "&users=" + users;
            }
            _method = "doMail_RemoveSubscriberToGroup";
            return Call_Tordatro_Api_V1(_params);
        }


        /// <summary>
        /// Envía una newsletter a un grupo de suscriptores partiendo de la plantilla creada
        /// </summary>
        /// <param name="campaignId"></param>
        /// <param name="groups"></param>
        /// <param name="subject"></param>
        /// <param name="html"></param>
        /// <param name="plaintext"></param>
        /// <param name="publishOnRss"></param>
        /// <param name="googleAnalyticsId"></param>
        /// <returns>int</returns>
        public string doMail_SendNewsletter(string campaignId, string groups, string subject, string html, string plaintext, string publishOnRss, string googleAnalyticsId)
        {
            // Each argument is added only when non-empty. Only subject, html and plaintext are
            // URL-encoded; campaignId, groups and publishOnRss go in verbatim.
            string _params = "";
            if (campaignId != null && campaignId != "")
            {
                // Because the chain starts empty, a missing campaignId makes the string begin with
                // whichever later piece is present first, such as &groups=.
                _params = "campaignId=" + campaignId;
            }
            if (groups != null && groups != "")
            {
                _params = _params + "&groups=" + groups;
            }
            if (subject != null && subject != "")
            {
                _params = _params + "&subject=" + WebUtility.UrlEncode(subject);
            }
            if (html != null && html != "")
            {
                // The html body can be large, and GET puts it in the URL, so the HttpMethod
                // setting decides whether it travels in the URL or in a form body.
                _params = _params + "&html=" + WebUtility.UrlEncode(html);
            }
            if (plaintext != null && plaintext != "")
            {
                _params = _params + "&plaintext=" + WebUtility.UrlEncode(plaintext);
            }
            if (publishOnRss != null && publishOnRss != "")
            {
                _params = _params + "&publishOnRss=" + publishOnRss;
            }
            // Unlike the other arguments, googleAnalyticsId is checked only for null. An empty
            // string therefore still sends googleAnalyticsId= with no value.
            if (googleAnalyticsId != null)
            {
                _params = _params + "&googleAnalyticsId=" + googleAnalyticsId;
            }

            _method = "doMail_SendNewsletter";
            return Call_Tordatro_Api_V1(_params);
        }


        /// <summary>
        /// Envía una newsletter a un suscriptor partiendo de la plantilla creada
        /// </summary>
        /// <param name="campaignId"></param>
        /// <param name="subscriber"></param>
        /// <param name="subject"></param>
        /// <param name="html"></param>
        /// <param name="plaintext"></param>
        /// <param name="publishOnRss"></param>
        /// <param name="googleAnalyticsId"></param>
        /// <returns>int</returns>
        public string doMail_SendNewsletterToSubscriber(string campaignId, string subscriber, string subject, string html, string plaintext, string publishOnRss, string googleAnalyticsId)
        {
            // Built the same way as doMail_SendNewsletter, with subscriber in place of groups. The
            // subscriber value is also passed verbatim.
            string _params = "";
            if (campaignId != null && campaignId != "")
            {
                _params = "campaignId=" + campaignId;
            }
            if (subscriber != null && subscriber != "")
            {
                _params = _params + "&subscriber=" + subscriber;
            }
            if (subject != null && subject != "")
            {
                _params = _params + "&subject=" + WebUtility.UrlEncode(subject);
            }
            if (html != null && html != "")
            {
                _params = _params + "&html=" + WebUtility.UrlEncode(html);
            }
            if (plaintext != null && plaintext != "")
            {
                _params = _params + "&plaintext=" + WebUtility.UrlEncode(plaintext);
            }
            if (publishOnRss != null && publishOnRss != "")
            {
                _params = _params + "&publishOnRss=" + publishOnRss;
            }
            if (googleAnalyticsId != null)
            {
                _params = _params + "&googleAnalyticsId=" + googleAnalyticsId;
            }

            _method = "doMail_SendNewsletterToSubscriber";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doMail_AddCampaign(string name)
        {
            // Only the name is sent, URL-encoded. A null or empty name sends nothing beyond the
            // authentication fields.
            string _params = "";
            if (name != null && name != "")
            {
                _params = "name=" + WebUtility.UrlEncode(name);
            }
            _method = "doMail_AddCampaign";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doMail_DeleteCampaign(int id)
        {
            // Uses the positive-id rule: a zero or negative id is omitted and the request carries
            // no parameters of its own.
            string _params = "";
            if (id > 0)
            {
                _params = "id=" + id;
            }
            _method = "doMail_DeleteCampaign";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doMail_GetCampaign(int id)
        {
            // Same positive-id rule as doMail_DeleteCampaign; only the remote method name differs.
            string _params = "";
            if (id > 0)
            {
                _params = "id=" + id;
            }
            _method = "doMail_GetCampaign";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doMail_GetTemplate(int id)
        {
            // Same positive-id rule as the campaign methods.
            string _params = "";
            if (id > 0)
            {
                _params = "id=" + id;
            }
            _method = "doMail_GetTemplate";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doMail_GetCategoryTemplates()
        {
            // Takes no arguments, so the query carries only key, output and sign.
            string _params = "";
            _method = "doMail_GetCategoryTemplates";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doMail_GetTemplates(int category, bool isPublished, bool showAssigned, bool showall, int initPagination, int limitPagination)
        {
            // The category= key is always present. Its value is added only when category is at
            // least 0, so -1 means no category filter while 0 is sent as a real value.
            string _params = "category=";
            if (category > -1)
            {
                _params = _params + category;
            }
            // isPublished is always sent, as True or False from bool.ToString. showAssigned and
            // showall are sent only when true.
            _params = _params + "&isPublished=" + isPublished;
            if (showAssigned)
            {
                _params = _params + "&showAssigned=" + showAssigned;
            }
            if (showall)
            {
                _params = _params + "&showall=" + showall;
            }
            // Both pagination values use -1 to mean absent. Category -1, published true, both
            // flags false, init 0 and limit 20 give
            // category=&isPublished=True&initPagination=0&limitPagination=20.
            if (initPagination > -1)
            {
                _params = _params + "&initPagination=" + initPagination;
            }
            if (limitPagination > -1)
            {
                _params = _params + "&limitPagination=" + limitPagination;
            }
            _method = "doMail_GetTemplates";
            return Call_Tordatro_Api_V1(_params);
        }

        #endregion MAILING

        #region FORMS

        /// <summary>
        /// Retorna el número de formularios de un cuenta
        /// </summary>
        /// <returns>XmlDocument</returns>
        public string doforms_GetNumForms()
        {
            // Takes no arguments. The account is identified only by the signed key, and the count
            // comes back in whatever format ResponseFormat selects.
            string _params = "";
            _method = "doforms_GetNumForms";
            return Call_Tordatro_Api_V1(_params);
        }

        /// <summary>
        /// Retorna el número de formularios rellenos de una cuenta
        /// </summary>
        /// <returns>XmlDocument</returns>
        public string doforms_GetNumReports()
        {
            // Same shape as doforms_GetNumForms, under a different remote method name.
            string _params = "";
            _method = "doforms_GetNumReports";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doforms_GetLastReports(int limit)
        {
            // The limit is sent as given, with no range check. Zero or a negative value reaches
            // the remote side unchanged.
            string _params = "limit=" + limit;
            _method = "doforms_GetLastReports";
            return Call_Tordatro_Api_V1(_params);
        }

        /// <summary>
        /// Retorna una lista de los formularios de una cuenta
        /// </summary>
        /// <returns>XmlDocument</returns>
        public string doforms_GetForms(int init, int end)
        {
            // Both init and end are always sent, including zero or negative values. Nothing checks
            // that init is below end.
            string _params = "init=" + init;
            _params = _params + "&end=" + end;
            _method = "doforms_GetForms";
            return Call_Tordatro_Api_V1(_params);
        }

        /// <summary>
        /// Retorna una lista de los formularios de una cuenta
        /// </summary>
        /// <returns>XmlDocument</returns>
        public string doforms_GetFormsWithNewsletterSubscribe(int init, int end)
        {
            // Takes the same paging pair as doforms_GetForms, always sent.
            string _params = "init=" + init;
            _params = _params + "&end=" + end;
            _method = "doforms_GetFormsWithNewsletterSubscribe";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doforms_GetForm(int id)
        {
            // The id is always sent here, even when it is zero or negative, unlike the public
            // mailing methods that drop non-positive ids.
            string _params = "id=" + id;
            _method = "doforms_GetForm";
            return Call_Tordatro_Api_V1(_params);
        }

        /// <summary>
        /// Retorna una lista de los formularios que contenga un determinado campo
        /// </summary>
        /// <returns>XmlDocument</returns>
        private string doforms_GetFormsWithDateField(int init, int end)
        {
            // Takes the same unconditional init and end pair as the other form listings.
            string _params = "init=" + init;
            _params = _params + "&end=" + end;
            _method = "doforms_GetFormsWithDateField";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doforms_GetFieldsOfForm(int id)
        {
            string _params = "id=" + id;
            _method = "doforms_GetFieldsOfForm";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doforms_GetDataOfForm(int id, string field)
        {
            // The field name is appended verbatim after the id, without URL encoding.
            string _params = "id=" + id;
            _params = _params + "&field=" + field;
            _method = "doforms_GetDataOfForm";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doForms_UpdateForm(int accountid, int formid, DateTime deleted, string name = "", string description = "", int userId = 0, string content = "", int type = -1,
            string url = "", string urlLogo = "", string urlMessage = "", string urlBack = "", string urlStyle = "",
            string messagedescription = "", string messageStyle = "", string emails = "", int followUp = 0, string style = "",
            bool canRepeatData = false, bool history = false, int sourceform = 0, string urlok = "", string urlko = "", int confirmationTemplate = 0,
            bool active = false, bool isdefault = false
            )
        {
            // Sends every field on each call, defaults included: empty strings, 0, -1 for type and
            // False for the flags. String values are URL-encoded, and numbers and flags use their
            // ToString forms.
            string _params = "accountid=" + accountid;
            _params = _params + "&formid=" + formid;
            _params = _params + "&name=" + WebUtility.UrlEncode(name);
            _params = _params + "&description=" + WebUtility.UrlEncode(description);
            _params = _params + "&userId=" + userId;
            _params = _params + "&content=" + WebUtility.UrlEncode(content);
            _params = _params + "&type=" + type;
            _params = _params + "&url=" + WebUtility.UrlEncode(url);
            _params = _params + "&urlLogo=" + WebUtility.UrlEncode(urlLogo);
            _params = _params + "&urlMessage=" + WebUtility.UrlEncode(urlMessage);
            _params = _params + "&urlBack=" + WebUtility.UrlEncode(urlBack);
            _params = _params + "&urlStyle=" + WebUtility.UrlEncode(urlStyle);
            _params = _params + "&messagedescription=" + WebUtility.UrlEncode(messagedescription);
            _params = _params + "&messageStyle=" + WebUtility.UrlEncode(messageStyle);
            _params = _params + "&emails=" + WebUtility.UrlEncode(emails);
            _params = _params + "&followUp=" + followUp;
            // deleted is a DateTime that is turned into text by its current-culture ToString, so
            // the text depends on the thread culture. It is not URL-encoded.
            _params = _params + "&deleted=" + deleted;
            _params = _params + "&style=" + WebUtility.UrlEncode(style);
            // Boolean flags appear as True or False.
            _params = _params + "&canRepeatData=" + canRepeatData;
            _params = _params + "&history=" + history;
            _params = _params + "&sourceform=" + sourceform;
            _params = _params + "&urlok=" + WebUtility.UrlEncode(urlok);
            _params = _params + "&urlko=" + WebUtility.UrlEncode(urlko);
            _params = _params + "&confirmationTemplate=" + confirmationTemplate;
            _params = _params + "&active=" + active;
            _params = _params + "&isdefault=" + isdefault;
            _method = "doForms_UpdateForm";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doForms_SearchReports(int accountid,
            int formid,
            int count,
            string searchText,
            string rows,
            string filter,
            string order,
            string logicCondition,
            int up,
            string initDate,
            string endDate,
            string rand,
            int initPagination,
            int limitPagination)
        {
            // Every parameter is always present. Only searchText is URL-encoded; rows, filter,
            // order, logicCondition, both dates and rand are appended verbatim.
            string _params = "accountid=" + accountid;
            _params = _params + "&formid=" + formid;
            _params = _params + "&count=" + count;
            _params = _params + "&searchText=" + WebUtility.UrlEncode(searchText);
            _params = _params + "&rows=" + rows;
            _params = _params + "&filter=" + filter;
            _params = _params + "&order=" + order;
            _params = _params + "&logicCondition=" + logicCondition;
            _params = _params + "&up=" + up;
            _params = _params + "&initDate=" + initDate;
            _params = _params + "&endDate=" + endDate;
            _params = _params + "&rand=" + rand;
            _params = _params + "&initPagination=" + initPagination;
            _params = _params + "&limitPagination=" + limitPagination;
            _method = "doForms_SearchReports";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doForms_GetSubmissionsPerMonth(int id, string month, string year)
        {
            // Month and year are strings and are passed through exactly as the caller gives them.
            string _params = "id=" + id;
            _params = _params + "&month=" + month;
            _params = _params + "&year=" + year;
            _method = "doForms_GetSubmissionsPerMonth";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doForms_GetFormFields(int id)
        {
            string _params = "id=" + id;
            _method = "doForms_GetFormFields";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doForms_GetFormFieldsToImport(int id)
        {
            string _params = "id=" + id;
            _method = "doForms_GetFormFieldsToImport";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doForms_ClearData(int id)
        {
            // The request carries only the form id.
            string _params = "id=" + id;
            _method = "doForms_ClearData";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doforms_Form_Data_Delete(int id)
        {
            string _params = "id=" + id;
            _method = "doforms_Form_Data_Delete";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doForms_DeleteFormDataSelected(int id, string op)
        {
            // The op value is appended verbatim after the id.
            string _params = "id=" + id;
            _params = _params + "&op=" + op;
            _method = "doForms_DeleteFormDataSelected";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doforms_Form_Delete(int id)
        {
            string _params = "id=" + id;
            _method = "doforms_Form_Delete";
            return Call_Tordatro_Api_V1(_params);
        }


        private string doForms_DeleteFormView(int id,
            string searchText,
            string rows,
            string filter,
            string order,
            string initDate,
            string endDate
            )
        {
            // Sends the same subset of filters as doForms_SearchReports. Only searchText is
            // encoded, and every key is always present.
            string _params = "id=" + id;
            _params = _params + "&searchText=" + WebUtility.UrlEncode(searchText);
            _params = _params + "&rows=" + rows;
            _params = _params + "&filter=" + filter;
            _params = _params + "&order=" + order;
            _params = _params + "&initDate=" + initDate;
            _params = _params + "&endDate=" + endDate;
            _method = "doForms_DeleteFormView";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doforms_FormTemplatesCategories(int id)
        {
            string _params = "id=" + id;
            _method = "doforms_FormTemplatesCategories";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doforms_FormTemplatesbyCategory(int category)
        {
            // The category id is always sent, including 0.
            string _params = "category=" + category;
            _method = "doforms_FormTemplatesbyCategory";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doforms_GetFormTemplate(int id)
        {
            // Public, unlike most of the form-template operations around it. It sends only the
            // template id.
            string _params = "id=" + id;
            _method = "doforms_GetFormTemplate";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doforms_Template_Enabled(int id)
        {
            string _params = "id=" + id;
            _method = "doforms_Template_Enabled";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doforms_Template_Disabled(int id)
        {
            string _params = "id=" + id;
            _method = "doforms_Template_Disabled";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doforms_Template_Publish(int id)
        {
            string _params = "id=" + id;
            _method = "doforms_Template_Publish";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doforms_Template_Delete(int id)
        {
            string _params = "id=" + id;
            _method = "doforms_Template_Delete";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doforms_LoadStatisticsByHour(int id, string beginDate, string endDate, DateTime timezonevalue)
        {
            // The two date bounds are plain strings passed verbatim.
            string _params = "id=" + id;
            _params = _params + "&beginDate=" + beginDate;
            _params = _params + "&endDate=" + endDate;
            // timezonevalue is a DateTime, written in the current culture's default date-and-time
            // text rather than as a number.
            _params = _params + "&timezonevalue=" + timezonevalue;
            _method = "doforms_LoadStatisticsByHour";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doforms_Form_Copy(int id)
        {
            // Public. It sends only the id of the form to copy and returns the raw reply.
            string _params = "id=" + id;
            _method = "doforms_Form_Copy";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doForms_GetFormDataWithSubscribers(string ids)
        {
            // ids is a ready-made string passed verbatim, unlike doMail_Groups, which joins an int
            // array itself.
            string _params = "ids=" + ids;
            _method = "doForms_GetFormDataWithSubscribers";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doforms_MarkFormDataAsRead(int id)
        {
            string _params = "id=" + id;
            _method = "doforms_MarkFormDataAsRead";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doforms_MarkFormDataAsUnRead(int id)
        {
            string _params = "id=" + id;
            _method = "doforms_MarkFormDataAsUnRead";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doForms_Save(int id, string name, string description, string encoded, int type, string url, string urlLogo, string urlMessage, string urlBack, string urlStyle, string emails, int followUp, string encodedGeneral, bool canRepeatData, string urlok, string urlko, int template)
        {
            // Builds the full save request. Text fields are URL-encoded, numbers and the
            // canRepeatData flag use their ToString forms, and template comes last.
            string _params = "id=" + id;
            _params = _params + "&name=" + WebUtility.UrlEncode(name);
            _params = _params + "&description=" + WebUtility.UrlEncode(description);
            _params = _params + "&encoded=" + WebUtility.UrlEncode(encoded);
            _params = _params + "&type=" + type;
            _params = _params + "&url=" + WebUtility.UrlEncode(url);
            _params = _params + "&urlLogo=" + WebUtility.UrlEncode(urlLogo);
            _params = _params + "&urlMessage=" + WebUtility.UrlEncode(urlMessage);
            _params = _params + "&urlBack=" + WebUtility.UrlEncode(urlBack);
            _params = _params + "&urlStyle=" + WebUtility.UrlEncode(urlStyle);
            _params = _params + "&emails=" + WebUtility.UrlEncode(emails);
            _params = _params + "&followUp=" + followUp;
            _params = _params + "&encodedGeneral=" + WebUtility.UrlEncode(encodedGeneral);
            _params = _params + "&canRepeatData=" + canRepeatData;
            _params = _params + "&urlok=" + WebUtility.UrlEncode(urlok);
            _params = _params + "&urlko=" + WebUtility.UrlEncode(urlko);
            _params = _params + "&template=" + template;
            _method = "doForms_Save";
            return Call_Tordatro_Api_V1(_params);
        }

        private string doForms_SaveTemplate(int id, string name, string encoded, string encodedGeneral, string style)
        {
            // encoded, encodedGeneral and style are URL-encoded like the name, so markup or
            // serialized content inside them stays within single values.
            string _params = "id=" + id;
            _params = _params + "&name=" + WebUtility.UrlEncode(name);
            _params = _params + "&encoded=" + WebUtility.UrlEncode(encoded);
            _params = _params + "&encodedGeneral=" + WebUtility.UrlEncode(encodedGeneral);
            _params = _params + "&style=" + WebUtility.UrlEncode(style);
            _method = "doForms_SaveTemplate";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doForms_GetFormsPublicId(int id)
        {
            // Uses the positive-id rule: a zero id omits the parameter.
            string _params = "";
            if (id > 0)
            {
                _params = "id=" + id;
            }
            _method = "doForms_GetFormsPublicId";
            return Call_Tordatro_Api_V1(_params);
        }
        #endregion FORMS


        #region DEALS


        public string doDeals_NewDeal(string name, string url, float value, int realValue, int category,
            string finePrints, string highlights, string termsAndCondition, int payCaptureStatus,
            int sideDeal, string metaKeywords, string metaDescription, int mainDeal, DateTime expiryDate,
            bool isVideo, string embedCode, int maxDealPurchase, int instantDeal, string forceCouponClosed,
            DateTime startDate, DateTime endDate,
            string description = null, string image = null, string slideimage = null, string slideimage2 = null, string slideimage3 = null,
            string status = null, int minUserLimit = 0, int maxUserLimit = 0, string person = null, string phoneNo = null, string address = null
            )
        {
            // Every parameter is always sent, null optional strings included. WebUtility.UrlEncode
            // returns null for null, and concatenating null adds nothing, so those keys go out
            // with empty values.
            string _params = "name=" + WebUtility.UrlEncode(name);
            _params = _params + "&url=" + WebUtility.UrlEncode(url);
            _params = _params + "&description=" + WebUtility.UrlEncode(description);
            // startDate, endDate and later expiryDate are written in the current culture's
            // DateTime text and are not URL-encoded.
            _params = _params + "&startDate=" + startDate;
            _params = _params + "&endDate=" + endDate;
            _params = _params + "&image=" + WebUtility.UrlEncode(image);
            _params = _params + "&slideimage=" + WebUtility.UrlEncode(slideimage);
            _params = _params + "&slideimage2=" + WebUtility.UrlEncode(slideimage2);
            _params = _params + "&&slideimage3=" + slideimage3;
            // value is a float formatted with the current culture, so the decimal separator can be
            // a comma: 19.5 becomes 19,5 under a Spanish culture.
            _params = _params + "&value=" + value;
            _params = _params + "&status=" + status;
            _params = _params + "&minUserLimit=" + minUserLimit;
            _params = _params + "&maxUserLimit=" + maxUserLimit;
            _params = _params + "&realValue=" + realValue;
            _params = _params + "&category=" + category;
            _params = _params + "&person=" + WebUtility.UrlEncode(person);
            _params = _params + "&phoneNo=" + WebUtility.UrlEncode(phoneNo);
            _params = _params + "&address=" + WebUtility.UrlEncode(address);
            _params = _params + "&finePrints=" + WebUtility.UrlEncode(finePrints);
            _params = _params + "&highlights=" + WebUtility.UrlEncode(highlights);
            _params = _params + "&termsAndCondition=" + WebUtility.UrlEncode(termsAndCondition);
            _params = _params + "&payCaptureStatus=" + payCaptureStatus;
            _params = _params + "&sideDeal=" + sideDeal;
            _params = _params + "&metaKeywords=" + WebUtility.UrlEncode(metaKeywords);
            _params = _params + "&metaDescription=" + WebUtility.UrlEncode(metaDescription);
            _params = _params + "&mainDeal=" + mainDeal;
            _params = _params + "&expiryDate=" + expiryDate;
            // isVideo appears as True or False. The int flags such as sideDeal and mainDeal appear
            // as digits.
            _params = _params + "&isVideo=" + isVideo;
            _params = _params + "&embedCode=" + WebUtility.UrlEncode(embedCode);
            _params = _params + "&maxDealPurchase=" + maxDealPurchase;
            _params = _params + "&instantDeal=" + instantDeal;
            _params = _params + "&forceCouponClosed=" + forceCouponClosed;
            _method = "doDeals_NewDeal";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_UpdateDeal(int id, string name, string url, float value, int realValue, int category,
            string finePrints, string highlights, string termsAndCondition, int payCaptureStatus,
            int sideDeal, string metaKeywords, string metaDescription, int mainDeal, DateTime expiryDate,
            bool isVideo, string embedCode, int maxDealPurchase, int instantDeal, string forceCouponClosed,
            DateTime startDate, DateTime endDate,
            string description = null, string image = null, string slideimage = "", string slideimage2 = "", string slideimage3 = "",
            string status = null, int minUserLimit = 0, int maxUserLimit = 0, string person = null, string phoneNo = null, string address = null
            )
        {
            // Sends the same parameters as doDeals_NewDeal with the id first. The three slide
            // images default to empty strings rather than null, and both kinds of default end up
            // as empty values.
            string _params = "id=" + id;
            _params = _params + "&name=" + WebUtility.UrlEncode(name);
            _params = _params + "&url=" + WebUtility.UrlEncode(url);
            _params = _params + "&description=" + WebUtility.UrlEncode(description);
            _params = _params + "&startDate=" + startDate;
            _params = _params + "&endDate=" + endDate;
            _params = _params + "&image=" + WebUtility.UrlEncode(image);
            _params = _params + "&slideimage=" + WebUtility.UrlEncode(slideimage);
            _params = _params + "&slideimage2=" + WebUtility.UrlEncode(slideimage2);
            _params = _params + "&&slideimage3=" + slideimage3;
            _params = _params + "&value=" + value;
            _params = _params + "&status=" + status;
            _params = _params + "&minUserLimit=" + minUserLimit;
            _params = _params + "&maxUserLimit=" + maxUserLimit;
            _params = _params + "&realValue=" + realValue;
            _params = _params + "&category=" + category;
            _params = _params + "&person=" + WebUtility.UrlEncode(person);
            _params = _params + "&phoneNo=" + WebUtility.UrlEncode(phoneNo);
            _params = _params + "&address=" + WebUtility.UrlEncode(address);
            _params = _params + "&finePrints=" + WebUtility.UrlEncode(finePrints);
            _params = _params + "&highlights=" + WebUtility.UrlEncode(highlights);
            _params = _params + "&termsAndCondition=" + WebUtility.UrlEncode(termsAndCondition);
            _params = _params + "&payCaptureStatus=" + payCaptureStatus;
            _params = _params + "&sideDeal=" + sideDeal;
            _params = _params + "&metaKeywords=" + WebUtility.UrlEncode(metaKeywords);
            _params = _params + "&metaDescription=" + WebUtility.UrlEncode(metaDescription);
            _params = _params + "&mainDeal=" + mainDeal;
            _params = _params + "&expiryDate=" + expiryDate;
            _params = _params + "&isVideo=" + isVideo;
            _params = _params + "&embedCode=" + WebUtility.UrlEncode(embedCode);
            _params = _params + "&maxDealPurchase=" + maxDealPurchase;
            _params = _params + "&instantDeal=" + instantDeal;
            _params = _params + "&forceCouponClosed=" + forceCouponClosed;
            _method = "doDeals_UpdateDeal";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_Deal_Enable(int id)
        {
            // Enable, disable and delete each send only the deal id, always, even when it is zero.
            string _params = "id=" + id;
            _method = "doDeals_Deal_Enable";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_Deal_Disable(int id)
        {
            string _params = "id=" + id;
            _method = "doDeals_Deal_Disable";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_Deal_Delete(int id)
        {
            string _params = "id=" + id;
            _method = "doDeals_Deal_Delete";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_GetDeals(int init, int end, string status, string initDate, string endDate, string search)
        {
            // init and end come first. Only search is URL-encoded; status and both date strings go
            // in as given.
            string _params = "init=" + init;
            _params = _params + "&end=" + end;
            _params = _params + "&status=" + status;
            _params = _params + "&initDate=" + initDate;
            _params = _params + "&endDate=" + endDate;
            _params = _params + "&search=" + WebUtility.UrlEncode(search);
            _method = "doDeals_GetDeals";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_GetNumDeals(string status, string initDate, string endDate, string search)
        {
            // The count variant takes the same filters as doDeals_GetDeals, without init and end.
            string _params = "status=" + status;
            _params = _params + "&initDate=" + initDate;
            _params = _params + "&endDate=" + endDate;
            _params = _params + "&search=" + WebUtility.UrlEncode(search);
            _method = "doDeals_GetNumDeals";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_GetTransactions(int id, string transactionStatus, string code, string user, string initDate, string endDate, int init, int end)
        {
            // user is the only URL-encoded value. transactionStatus, code and the date strings are
            // appended verbatim.
            string _params = "id=" + id;
            _params = _params + "&transactionStatus=" + transactionStatus;
            _params = _params + "&code=" + code;
            _params = _params + "&user=" + WebUtility.UrlEncode(user);
            _params = _params + "&initDate=" + initDate;
            _params = _params + "&endDate=" + endDate;
            _params = _params + "&init=" + init;
            _params = _params + "&end=" + end;
            _method = "doDeals_GetTransactions";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_GetNumTransactions(int id, string transactionStatus, string code, string user, string initDate, string endDate)
        {
            // The count variant uses the same filters as doDeals_GetTransactions, without the
            // paging pair.
            string _params = "id=" + id;
            _params = _params + "&transactionStatus=" + transactionStatus;
            _params = _params + "&code=" + code;
            _params = _params + "&user=" + WebUtility.UrlEncode(user);
            _params = _params + "&initDate=" + initDate;
            _params = _params + "&endDate=" + endDate;
            _method = "doDeals_GetNumTransactions";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_GetCouponCategories()
        {
            string _params = "";
            _method = "doDeals_GetCouponCategories";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_CheckShopCoupon(int id, int shopid)
        {
            // Sends both the coupon id and the shop id, always.
            string _params = "id=" + id;
            _params = _params + "&shopid=" + shopid;
            _method = "doDeals_CheckShopCoupon";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_ValidateCoupon(int id)
        {
            // Validate and confirm each send only the coupon id.
            string _params = "id=" + id;
            _method = "doDeals_ValidateCoupon";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_ConfirmCoupon(int id)
        {
            string _params = "id=" + id;
            _method = "doDeals_ConfirmCoupon";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_GetShopAccount()
        {
            // These parameterless deal queries rely only on the signed key to identify the
            // account.
            string _params = "";
            _method = "doDeals_GetShopAccount";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_GetSmtpData()
        {
            string _params = "";
            _method = "doDeals_GetSmtpData";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_GetShopBalance()
        {
            string _params = "";
            _method = "doDeals_GetShopBalance";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_GetDiscountValue(string realvalue, string dealvalue)
        {
            // Both values are strings, so the caller controls their decimal format. The discount
            // itself is produced by the remote method, not computed here.
            string _params = "realvalue=" + realvalue;
            _params = _params + "&dealvalue=" + dealvalue;
            _method = "doDeals_GetDiscountValue";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_GetContract(int id)
        {
            string _params = "id=" + id;
            _method = "doDeals_GetContract";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_DeleteDealContract(int id)
        {
            string _params = "id=" + id;
            _method = "doDeals_DeleteDealContract";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_DealsResumeStats()
        {
            string _params = "";
            _method = "doDeals_DealsResumeStats";
            return Call_Tordatro_Api_V1(_params);
        }

        /// <summary>
        /// The stats methods send their init and end bounds unconditionally.
        /// </summary>
        public string doDeals_CouponsSoldStats(int init, int end)
        {
            string _params = "init=" + init;
            _params = _params + "&end=" + end;
            _method = "doDeals_CouponsSoldStats";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_DealsStats(int id, int init, int end)
        {
            string _params = "id=" + id;
            _params = _params + "&init=" + init;
            _params = _params + "&end=" + end;
            _method = "doDeals_DealsStats";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_ManageDealsStats(int init, int end)
        {
            string _params = "init=" + init;
            _params = _params + "&end=" + end;
            _method = "doDeals_ManageDealsStats";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_GetShop(int id)
        {
            string _params = "id=" + id;
            _method = "doDeals_GetShop";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_GetMerchantCode()
        {
            string _params = "";
            _method = "doDeals_GetMerchantCode";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_UpdateMerchantCode(string code)
        {
            // The code is appended verbatim, without URL encoding.
            string _params = "code=" + code;
            _method = "doDeals_UpdateMerchantCode";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_GetShopData(int id)
        {
            string _params = "id=" + id;
            _method = "doDeals_GetShopData";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_NewShop(int accountid, string username, string firstname, string lastname, string email, string mobile,
            string shopname, string address, string city, string url, int cp, string cif, string alias,
            string status = "A", string latitude = "", string longitude = "", int createdby = 1)
        {
            // The optional arguments default to status A, empty coordinates and createdby 1, and
            // they are always sent. cp is an int here.
            string _params = "accountid=" + accountid;
            _params = _params + "&username=" + WebUtility.UrlEncode(username);
            _params = _params + "&firstname=" + WebUtility.UrlEncode(firstname);
            _params = _params + "&lastname=" + WebUtility.UrlEncode(lastname);
            _params = _params + "&email=" + WebUtility.UrlEncode(email);
            _params = _params + "&mobile=" + WebUtility.UrlEncode(mobile);
            _params = _params + "&shopname=" + WebUtility.UrlEncode(shopname);
            _params = _params + "&address=" + WebUtility.UrlEncode(address);
            _params = _params + "&city=" + WebUtility.UrlEncode(city);
            _params = _params + "&status=" + status;
            _params = _params + "&latitude=" + latitude;
            _params = _params + "&longitude=" + longitude;
            _params = _params + "&createdby=" + createdby;
            _params = _params + "&url=" + WebUtility.UrlEncode(url);
            _params = _params + "&cp=" + cp;
            _params = _params + "&cif=" + cif;
            _params = _params + "&alias=" + alias;
            _method = "doDeals_NewShop";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doDeals_UpdateShop(int accountid, string username, string firstname, string lastname, string email, string mobile,
            string shopname, string address, string city, string latitude, string longitude,
            string url, string cp, string cif, string alias)
        {
            // Sends the same fields as doDeals_NewShop minus status and createdby. Here cp is a
            // string and the coordinates are required arguments.
            string _params = "accountid=" + accountid;
            _params = _params + "&username=" + WebUtility.UrlEncode(username);
            _params = _params + "&firstname=" + WebUtility.UrlEncode(firstname);
            _params = _params + "&lastname=" + WebUtility.UrlEncode(lastname);
            _params = _params + "&email=" + WebUtility.UrlEncode(email);
            _params = _params + "&mobile=" + WebUtility.UrlEncode(mobile);
            _params = _params + "&shopname=" + WebUtility.UrlEncode(shopname);
            _params = _params + "&address=" + WebUtility.UrlEncode(address);
            _params = _params + "&city=" + WebUtility.UrlEncode(city);
            _params = _params + "&latitude=" + latitude;
            _params = _params + "&longitude=" + longitude;
            _params = _params + "&url=" + WebUtility.UrlEncode(url);
            _params = _params + "&cp=" + cp;
            _params = _params + "&cif=" + cif;
            _params = _params + "&alias=" + alias;
            _method = "doDeals_UpdateShop";
            return Call_Tordatro_Api_V1(_params);
        }

        #endregion DEALS

        #region BOT

        public string doBot_NewService(string name, string description, bool enabled, int productId,
            string url, string image, int linked = 0, int shared = 0)
        {
            // enabled is sent as True or False. linked and shared default to 0 and are always
            // present.
            string _params = "name=" + WebUtility.UrlEncode(name);
            _params = _params + "&description=" + WebUtility.UrlEncode(description);
            _params = _params + "&enabled=" + enabled;
            _params = _params + "&productId=" + productId;
            _params = _params + "&url=" + WebUtility.UrlEncode(url);
            _params = _params + "&image=" + WebUtility.UrlEncode(image);
            _params = _params + "&linked=" + linked;
            _params = _params + "&shared=" + shared;
            _method = "doBot_NewService";
            return Call_Tordatro_Api_V1(_params);
        }


        public string doBot_UpdateService(int id, string name, string description, bool enabled, int productId,
            string url, string image, int linked = 0, int shared = 0)
        {
            // Puts the id in front of the same set of fields as doBot_NewService.
            string _params = "id=" + id;
            _params = _params + "&name=" + WebUtility.UrlEncode(name);
            _params = _params + "&description=" + WebUtility.UrlEncode(description);
            _params = _params + "&enabled=" + enabled;
            _params = _params + "&productId=" + productId;
            _params = _params + "&url=" + WebUtility.UrlEncode(url);
            _params = _params + "&image=" + WebUtility.UrlEncode(image);
            _params = _params + "&linked=" + linked;
            _params = _params + "&shared=" + shared;
            _method = "doBot_UpdateService";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_DeleteService(int id)
        {
            string _params = "id=" + id;
            _method = "doBot_DeleteService";
            return Call_Tordatro_Api_V1(_params);
        }


        public string doBot_GetNumServices(bool privatebot)
        {
            // The query key is private, which cannot be a parameter name because it is a C#
            // keyword, so the argument is called privatebot. The value is sent as True or False.
            string _params = "private=" + privatebot;
            _method = "doBot_GetNumServices";
            return Call_Tordatro_Api_V1(_params);
        }


        public string doBot_GetServices(bool enabled, bool privatebot, int init, int end)
        {
            // enabled and private are both always sent as True or False, followed by the paging
            // pair.
            string _params = "enabled=" + enabled;
            _params = _params + "&private=" + privatebot;
            _params = _params + "&init=" + init;
            _params = _params + "&end=" + end;
            _method = "doBot_GetServices";
            return Call_Tordatro_Api_V1(_params);
        }


        public string doBot_GetService(int id, bool privatebot)
        {
            string _params = "id=" + id;
            _params = _params + "&private=" + privatebot;
            _method = "doBot_GetService";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_GetNumServicesConditions(bool privatebot)
        {
            string _params = "private=" + privatebot;
            _method = "doBot_GetNumServicesConditions";
            return Call_Tordatro_Api_V1(_params);
        }


        public string doBot_GetServicesWithConditions(bool privatebot, int init, int end)
        {
            // The paging pair follows the private flag, and all three are always sent.
            string _params = "private=" + privatebot;
            _params = _params + "&init=" + init;
            _params = _params + "&end=" + end;
            _method = "doBot_GetServicesWithConditions";
            return Call_Tordatro_Api_V1(_params);
        }


        public string doBot_GetNumServicesActions(bool privatebot, int id)
        {
            // The flag comes first and the service id second.
            string _params = "private=" + privatebot;
            _params = _params + "&id=" + id;
            _method = "doBot_GetNumServicesActions";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_GetServicesWithActions(bool privatebot, int id, int init, int end)
        {
            string _params = "private=" + privatebot;
            _params = _params + "&id=" + id;
            _params = _params + "&init=" + init;
            _params = _params + "&end=" + end;
            _method = "doBot_GetServicesWithActions";
            return Call_Tordatro_Api_V1(_params);
        }


        public string doBot_GetServicesByAccount(int id)
        {
            string _params = "id=" + id;
            _method = "doBot_GetServicesByAccount";
            return Call_Tordatro_Api_V1(_params);
        }


        public string doBot_EnableServiceAccount(int id, int value)
        {
            // value is an int, sent as given after the id.
            string _params = "id=" + id;
            _params = _params + "&value=" + value;
            _method = "doBot_EnableServiceAccount";
            return Call_Tordatro_Api_V1(_params);
        }


        public string doBot_DeleteServiceAccount(int id)
        {
            string _params = "id=" + id;
            _method = "doBot_DeleteServiceAccount";
            return Call_Tordatro_Api_V1(_params);
        }



        public string doBot_GetConditions(int id, int serviceid, bool privatebot, int init, int end)
        {
            // All five values are always sent, zeros included.
            string _params = "id=" + id;
            _params = _params + "&serviceid=" + serviceid;
            _params = _params + "&private=" + privatebot;
            _params = _params + "&init=" + init;
            _params = _params + "&end=" + end;
            _method = "doBot_GetConditions";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_GetActions(int id, int serviceid, bool privatebot, int conditionid, int init, int end)
        {
            // Adds conditionid to the parameters of doBot_GetConditions, in the order id,
            // serviceid, private, conditionid, init, end.
            string _params = "id=" + id;
            _params = _params + "&serviceid=" + serviceid;
            _params = _params + "&private=" + privatebot;
            _params = _params + "&conditionid=" + conditionid;
            _params = _params + "&init=" + init;
            _params = _params + "&end=" + end;
            _method = "doBot_GetActions";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_UpdateTrigger(int id, int conditionid, int actionid, bool enabled, string conditionAttrs, string actionAttrs, string description)
        {
            // The two attribute strings and the description are URL-encoded. The ids and the
            // enabled flag are not.
            string _params = "id=" + id;
            _params = _params + "&conditionid=" + conditionid;
            _params = _params + "&actionid=" + actionid;
            _params = _params + "&enabled=" + enabled;
            _params = _params + "&conditionAttrs=" + WebUtility.UrlEncode(conditionAttrs);
            _params = _params + "&actionAttrs=" + WebUtility.UrlEncode(actionAttrs);
            _params = _params + "&description=" + WebUtility.UrlEncode(description);
            _method = "doBot_UpdateTrigger";
            return Call_Tordatro_Api_V1(_params);
        }


        public string doBot_DeleteTrigger(int id)
        {
            string _params = "id=" + id;
            _method = "doBot_DeleteTrigger";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_GetNumTriggers(int init, int end)
        {
            // Sends only the paging pair, with no trigger or account id.
            string _params = "init=" + init;
            _params = _params + "&end=" + end;
            _method = "doBot_GetNumTriggers";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_GetTriggers(int id, int init, int end)
        {
            string _params = "id=" + id;
            _params = _params + "&init=" + init;
            _params = _params + "&end=" + end;
            _method = "doBot_GetTriggers";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_EnableTrigger(int id)
        {
            string _params = "id=" + id;
            _method = "doBot_EnableTrigger";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_DisableTrigger(int id)
        {
            string _params = "id=" + id;
            _method = "doBot_DisableTrigger";
            return Call_Tordatro_Api_V1(_params);
        }


        public string doBot_UserHasTrigger(int id, int userid, int accountid)
        {
            string _params = "id=" + id;
            _params = _params + "&userid=" + userid;
            _params = _params + "&accountid=" + accountid;
            _method = "doBot_UserHasTrigger";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_QueueTrigger(int id)
        {
            // Queues a single trigger by id.
            string _params = "id=" + id;
            _method = "doBot_QueueTrigger";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_PopTrigger(int limit = 100)
        {
            // limit defaults to 100 when the caller omits it, and any explicit value is sent
            // unchecked.
            string _params = "limit=" + limit;
            _method = "doBot_PopTrigger";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_CreateTriggerLog(int id, bool status, string log)
        {
            // status is a bool sent as True or False. log is URL-encoded, so line breaks and
            // ampersands in the text stay inside the value.
            string _params = "id=" + id;
            _params = _params + "&status=" + status;
            _params = _params + "&log=" + WebUtility.UrlEncode(log);
            _method = "doBot_CreateTriggerLog";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_CheckTriggerTimer(int id)
        {
            string _params = "id=" + id;
            _method = "doBot_CheckTriggerTimer";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_GetNumLogsByAccount(int id, int init, int end, string status)
        {
            // status here is a string appended verbatim, unlike the boolean status of
            // doBot_CreateTriggerLog.
            string _params = "id=" + id;
            _params = _params + "&init=" + init;
            _params = _params + "&end=" + end;
            _params = _params + "&status=" + status;
            _method = "doBot_GetNumLogsByAccount";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_GetLogsByAccount(int id, string initDate, string endDate, string status, int init, int end)
        {
            // The date bounds are plain strings, and init and end page through the results.
            string _params = "id=" + id;
            _params = _params + "&initDate=" + initDate;
            _params = _params + "&endDate=" + endDate;
            _params = _params + "&status=" + status;
            _params = _params + "&init=" + init;
            _params = _params + "&end=" + end;
            _method = "doBot_GetLogsByAccount";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_GetTriggerLogsByDateStatistics(int id, int init, int end)
        {
            // Statistics by trigger use an id with the paging pair. The monthly variant below
            // drops the id.
            string _params = "id=" + id;
            _params = _params + "&init=" + init;
            _params = _params + "&end=" + end;
            _method = "doBot_GetTriggerLogsByDateStatistics";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_GetMonthlyLogsByDateStatistics(int init, int end)
        {
            string _params = "init=" + init;
            _params = _params + "&end=" + end;
            _method = "doBot_GetMonthlyLogsByDateStatistics";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doBot_GetTriggersResumeStatistics()
        {
            string _params = "";
            _method = "doBot_GetTriggersResumeStatistics";
            return Call_Tordatro_Api_V1(_params);
        }

        #endregion BOT

        #region ACCOUNTS

        public string doAccount_GetTimezoneUser(int id)
        {
            // Looks up a time zone by user id. doAccount_GetTimezone below takes no id and relies
            // on the signed key.
            string _params = "id=" + id;
            _method = "doAccount_GetTimezoneUser";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_GetNumProducts()
        {
            string _params = "";
            _method = "doAccount_GetNumProducts";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_GetNumProductsContracted(int id)
        {
            string _params = "id=" + id;
            _method = "doAccount_GetNumProductsContracted";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_GetProductsContracted(int id, int init, int end)
        {
            // The id comes first, then the paging pair.
            string _params = "id=" + id;
            _params = _params + "&init=" + init;
            _params = _params + "&end=" + end;
            _method = "doAccount_GetProductsContracted";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_GetAccountEmails()
        {
            string _params = "";
            _method = "doAccount_GetAccountEmails";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_GetTimezone()
        {
            string _params = "";
            _method = "doAccount_GetTimezone";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_GetCreatedTime()
        {
            string _params = "";
            _method = "doAccount_GetCreatedTime";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_GetWebsite()
        {
            string _params = "";
            _method = "doAccount_GetWebsite";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_LastAccesses(int id)
        {
            string _params = "id=" + id;
            _method = "doAccount_LastAccesses";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_GetNumInvoices()
        {
            string _params = "";
            _method = "doAccount_GetNumInvoices";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_GetProducts(int init, int end)
        {
            string _params = "init=" + init;
            _params = _params + "&end=" + end;
            _method = "doAccount_GetProducts";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_GetPack(int id)
        {
            string _params = "id=" + id;
            _method = "doAccount_GetPack";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_UpdateAccesses(string link, string title)
        {
            // Both link and title are URL-encoded, so a link that carries its own query string
            // still arrives as one value.
            string _params = "link=" + WebUtility.UrlEncode(link);
            _params = _params + "&title=" + WebUtility.UrlEncode(title);
            _method = "doAccount_UpdateAccesses";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_GetAccountCreatedTime()
        {
            string _params = "";
            _method = "doAccount_GetAccountCreatedTime";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_GetProduct(int id)
        {
            string _params = "id=" + id;
            _method = "doAccount_GetProduct";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_GetAccounts()
        {
            string _params = "";
            _method = "doAccount_GetAccounts";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_GetAccountUsers()
        {
            string _params = "";
            _method = "doAccount_GetAccountUsers";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_Login(string user, string password)
        {
            string _params = "";
            // Sends the same user and pass pair as Login but under a different remote method name.
            // It returns the raw body and leaves the stored credentials untouched.
            _params = "user=" + WebUtility.UrlEncode(user);
            _params = _params + "&pass=" + WebUtility.UrlEncode(password);
            _method = "doAccount_Login";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_Register(string email, string password, string company, string phone, string name, string surnames, string language, string accountparentid)
        {
            string _params = "";
            // Text fields are URL-encoded; language and accountparentid are appended verbatim.
            _params = "email=" + WebUtility.UrlEncode(email);
            _params = _params + "&password=" + WebUtility.UrlEncode(password);
            _params = _params + "&company=" + WebUtility.UrlEncode(company);
            _params = _params + "&phone=" + WebUtility.UrlEncode(phone);
            _params = _params + "&name=" + WebUtility.UrlEncode(name);
            _params = _params + "&surnames=" + WebUtility.UrlEncode(surnames);
            _params = _params + "&language=" + language;
            _params = _params + "&accountparentid=" + accountparentid;
            _method = "doAccount_Register";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doAccount_RememberPassword(string email)
        {
            string _params = "";
            // Sends only the encoded email.
            _params = "email=" + WebUtility.UrlEncode(email);
            _method = "doAccount_RememberPassword";
            return Call_Tordatro_Api_V1(_params);
        }

        #endregion ACCOUNTS


        #region SMS

        public string doSms_Groups(string ids)
        {
            // ids is a string here. Null, empty or 0 all send ids=0, and any other value is passed
            // verbatim, so the caller supplies its own separators.
            string _params = "ids=0";
            if (ids != null && ids != "" && ids != "0")
            {
                _params = "ids=" + ids;
            }
            _method = "doSms_Groups";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_Group_Subscribers(string ids)
        {
            // Uses the same ids handling as doSms_Groups.
            string _params = "ids=0";
            if (ids != null && ids != "" && ids != "0")
            {
                _params = "ids=" + ids;
            }
            _method = "doSms_Group_Subscribers";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_AddGroup(string title)
        {
            // A null or empty title still sends title= with no value.
            string _params = "title=";
            if (title != null && title != "")
            {
                _params = "title=" + WebUtility.UrlEncode(title);
            }
            _method = "doSms_AddGroup";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_UpdateGroup(int id, string title)
        {
            // Follows the same order as the mailing variant: title first, then the id only when
            // positive.
            string _params = "title=";
            if (title != null && title != "")
            {
                _params = "title=" + WebUtility.UrlEncode(title);
            }
            if (id > 0)
            {
                _params = _params + "&id=" + id;
            }
            _method = "doSms_UpdateGroup";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_DeleteGroup(int id)
        {
            string _params = "";
            if (id > 0)
            {
                _params = "id=" + id;
            }
            _method = "doSms_DeleteGroup";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_AddSubscriber(string mobile)
        {
            // The mobile number is URL-encoded, so a leading + in an international number is sent
            // as %2B instead of being read as a space.
            string _params = "";
            if (mobile != null && mobile != "")
            {
                _params = "mobile=" + WebUtility.UrlEncode(mobile);
            }
            _method = "doSms_AddSubscriber";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_IsSubscriber(string mobile)
        {
            string _params = "";
            if (mobile != null && mobile != "")
            {
                _params = "mobile=" + WebUtility.UrlEncode(mobile);
            }
            _method = "doSms_IsSubscriber";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_GetSubscriber(int id, string mobile)
        {
            // Uses the same 1=1 placeholder as doMail_GetSubscriber, so either optional piece can
            // start with &.
            string _params = "1=1";
            if (id > 0)
            {
                _params = _params + "&id=" + id;
            }
            if (mobile != null && mobile != "")
            {
                _params = _params + "&mobile=" + WebUtility.UrlEncode(mobile);
            }
            _method = "doSms_GetSubscriber";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_DeleteSubscriber(int id)
        {
            // Uses the positive-id rule: a non-positive id sends no parameters.
            string _params = "";
            if (id > 0)
            {
                _params = "id=" + id;
            }
            _method = "doSms_DeleteSubscriber";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_DeleteSubscriberMobile(string mobile)
        {
            string _params = "";
            if (mobile != null && mobile != "")
            {
                _params = "mobile=" + WebUtility.UrlEncode(mobile);
            }
            _method = "doSms_DeleteSubscriberMobile";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_AddSubscriberToGroup(int id, string users)
        {
            // Built the same way as doMail_AddSubscriberToGroup: the users string is verbatim and
            // the id is present only when positive.
            string _params = "";
            if (id > 0)
            {
                _params = "id=" + id;
            }
            if (users != null && users != "")
            {
                _params = _params + "&users=" + users;
            }
            _method = "doSms_AddSubscriberToGroup";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_RemoveSubscriberToGroup(int id, string users)
        {
            // Mirrors doSms_AddSubscriberToGroup under a different remote method name.
            string _params = "";
            if (id > 0)
            {
                _params = "id=" + id;
            }
            if (users != null && users != "")
            {
                _params = _params + "&users=" + users;
            }
            _method = "doSms_RemoveSubscriberToGroup";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_SendSMS(int campaignId, string groups, string message, string description)
        {
            // campaignId is an int here and is included only when positive. groups goes in
            // verbatim; message and description are encoded.
            string _params = "";
            if (campaignId > 0)
            {
                _params = "campaignId=" + campaignId;
            }
            if (groups != null && groups != "")
            {
                _params = _params + "&groups=" + groups;
            }
            if (message != null && message != "")
            {
                _params = _params + "&message=" + WebUtility.UrlEncode(message);
            }
            if (description != null && description != "")
            {
                _params = _params + "&description=" + WebUtility.UrlEncode(description);
            }
            _method = "doSms_SendSMS";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_SendSMSToSubscriber(int campaignId, string subscriber, string message, string description)
        {
            // Same rules as doSms_SendSMS, with subscriber in place of groups and also passed
            // verbatim.
            string _params = "";
            if (campaignId > 0)
            {
                _params = "campaignId=" + campaignId;
            }
            if (subscriber != null && subscriber != "")
            {
                _params = _params + "&subscriber=" + subscriber;
            }
            if (message != null && message != "")
            {
                _params = _params + "&message=" + WebUtility.UrlEncode(message);
            }
            if (description != null && description != "")
            {
                _params = _params + "&description=" + WebUtility.UrlEncode(description);
            }
            _method = "doSms_SendSMSToSubscriber";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_SendSMS_Phones(int campaignId, string[] phones, string message, string description, DateTime sendDate)
        {
            // campaignId= is always present and stays empty for a non-positive id.
            string _params = "campaignId=";
            if (campaignId > 0)
            {
                _params = _params + campaignId;
            }
            // Length is read directly, so a null array throws NullReferenceException before any
            // request is made. An empty array omits the phones key.
            if (phones.Length > 0)
            {
                // Numbers are joined with semicolons and then encoded as one value: {111, 222}
                // gives phones=111%3B222.
                _params = _params + "&phones=" + WebUtility.UrlEncode(string.Join(";", phones));
            }
            if (message != null && message != "")
            {
                _params = _params + "&message=" + WebUtility.UrlEncode(message);
            }
            if (description != null && description != "")
            {
                _params = _params + "&description=" + WebUtility.UrlEncode(description);
            }
            // sendDate is always sent, written in the current culture's DateTime text and not
            // encoded.
            _params = _params + "&sendDate=" + sendDate;
            _method = "doSms_SendSMS_Phones";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_AddCampaign(string name)
        {
            string _params = "";
            if (name != null && name != "")
            {
                _params = "name=" + WebUtility.UrlEncode(name);
            }
            _method = "doSms_AddCampaign";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_DeleteCampaign(int id)
        {
            string _params = "";
            if (id > 0)
            {
                _params = "id=" + id;
            }
            _method = "doSms_DeleteCampaign";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_GetCampaign(int id)
        {
            string _params = "";
            if (id > 0)
            {
                _params = "id=" + id;
            }
            _method = "doSms_GetCampaign";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_GetCredits()
        {
            string _params = "";
            _method = "doSms_GetCredits";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_GetTemplate(int id)
        {
            string _params = "";
            if (id > 0)
            {
                // Uses the positive-id rule: zero or a negative id sends no parameters.
                _params = _params + "id=" + id;
            }
            _method = "doSms_GetTemplate";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_GetTemplates(int category)
        {
            string _params = "";
            // category must be greater than 0 to be sent, unlike doMail_GetTemplates, where 0
            // counts as a value.
            if (category > 0)
            {
                _params = _params + "category=" + category;
            }
            _method = "doSms_GetTemplates";
            return Call_Tordatro_Api_V1(_params);
        }

        public string doSms_GetCategoryTemplates()
        {
            // Takes no arguments; only the authentication fields are sent.
            string _params = "";
            _method = "doSms_GetCategoryTemplates";
            return Call_Tordatro_Api_V1(_params);
        }

        #endregion SMS

        /// <summary>
        /// Serves every wrapper through Call_Tordatro_Api_V1. It reads the credentials, format,
        /// method name and HTTP method from fields, signs, sends and returns the body. Failures
        /// while sending, checking the status or reading are caught and turned into an empty
        /// string.
        /// </summary>
        private async Task<string> AsyncCall_Tordatro_Api_V1(string _params)
        {
            string output;

            // Clearing the field first means Output is null after a failed call instead of showing
            // the previous reply.
            _output = null;

            // Generamos el resto de paramentros y el sign.
            var _sign = _clientId + _responseFormat + _method + _clientSecret;
            // The signature covers only the client id, format, method name and secret,
            // concatenated without separators: abc, xml, login and xyz give abcxmlloginxyz. The
            // request parameters are not part of it.
            string query = "key=" + _clientId + "&output=" + _responseFormat;
            // An empty parameter string adds nothing, so the query is just key and output, plus
            // the sign appended below.
            if (_params != "")
            {
                // Parameters follow the authentication fields, as in key=abc&output=xml&id=5.
                query = query + "&" + _params;
            }

            // Generamos el SIGN
            HashAlgorithmProvider HashProvider = HashAlgorithmProvider.OpenAlgorithm(HashAlgorithmNames.Sha1);
            // The signature input is encoded as UTF-8 before hashing, so accented characters in
            // the id or secret contribute their multi-byte form.
            var buffer = Windows.Security.Cryptography.CryptographicBuffer.ConvertStringToBinary(_sign, Windows.Security.Cryptography.BinaryStringEncoding.Utf8);
            // SHA-1 produces a 20-byte digest, which the hex encoding below turns into 40
            // characters.
            var hash = HashProvider.HashData(buffer);
            var strHash = Windows.Security.Cryptography.CryptographicBuffer.EncodeToHexString(hash);
            // The sign is appended last and lower-cased. With GET it ends up in the URL; with POST
            // it ends up in the body.
            query = query + "&sign=" + strHash.Replace("-", "").ToLower();

            // Obtenemos la URL del servicio
            string url = "";
            // GET carries the whole query, credentials and sign included, after a question mark on
            // the method URL.
            if (this._httpMethod.ToLower() == "get")
            {
                url = _apiUrl + _method + "?" + query;
            }
            if (this._httpMethod.ToLower() == "post")
            {
                // POST keeps the URL bare, and the same query string becomes the request body
                // below.
                url = _apiUrl + _method;
            }

            var client = new HttpClient();
            HttpResponseMessage response = null;

            // Generamos la petición con el método preconfigurado
            HttpRequestMessage request;
            if (this._httpMethod.ToLower() == "post")
            {
                request = new HttpRequestMessage(System.Net.Http.HttpMethod.Post, url);
                // The body is the raw UTF-8 bytes of the query, so its values keep the URL
                // encoding the wrappers applied.
                request.Content =
                    new StreamContent(new MemoryStream(Encoding.UTF8.GetBytes(query)));
                // Added to the content headers, because Content-Type describes the body rather
                // than the request.
                request.Content.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
            }
            else
            {
                // Any HttpMethod other than post lands here as GET, including values that left the
                // URL empty.
                request = new HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
            }


            try
            {
                // After this await the method continues without the caller's synchronization
                // context, so the later await does not need that context. This matters because
                // Call_Tordatro_Api_V1 blocks the calling thread on Result.
                response = await client.SendAsync(request).ConfigureAwait(false);
                // A non-2xx status throws here and is caught, so an HTTP error returns an empty
                // string with Output still null.
                response.EnsureSuccessStatusCode();
                _output = await response.Content.ReadAsStringAsync();
            }
            catch
            {
                // The exception is dropped. Callers cannot tell a transport or status error from a
                // reply whose body was empty.
                return "";
            }

            // The body has already been read in full. This switch only decides whether the body is
            // returned and whether the response header is retagged.
            switch (_responseFormat)
            {
                case "json":
                    if (_includeOutHeader)
                        response.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
                    output = _output;
                    break;

                case "xml":
                    if (_includeOutHeader)
                        response.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("text/xml");
                    output = _output;
                    break;

                case "serialized":
                    if (_includeOutHeader)
                        response.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("text/plain");
                    output = _output;
                    break;

                // return hands back the body without touching any header, even when OutputHeader
                // is true.
                case "return":
                    output = _output;
                    break;

                // Unrecognised or differently cased formats return an empty string, although the
                // body was received and stays available through Output.
                default:
                    output = "";
                    break;
            }
            return output;
        }

        /// <summary>
        /// Synchronous entry point used by every wrapper. It starts the request and blocks the
        /// calling thread on Result until the body is available. An exception thrown outside the
        /// try in the async routine reaches the caller wrapped in an AggregateException.
        /// </summary>
        private string Call_Tordatro_Api_V1(string _params)
        {
            var task = AsyncCall_Tordatro_Api_V1(_params);
            // WARNING: Never do this on a UI thread!
            return task.Result;
        }

    }
}
