/*
 * Runs DoAPI against a local HTTP server that checks each call's key and sign and echoes back the
 * method name and the fields it received. The fixture starts that server once for the test class
 * on a free loopback port. Each test builds a DoAPI pointed at its URL, logs in with an account
 * from accounts.txt, makes calls and hands each xml answer to Sent, which compares the echoed
 * fields with the expected ones. The tests check which fields each method sends, which it leaves
 * out and how values are formatted. They also check signing, the GET and POST paths, the answer
 * formats and the failing cases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Xml;
using System.Xml.Linq;
using Tordatro.Stubs;
using Xunit;

namespace Tordatro.Tests
{
    /// <summary>
    /// Arranca el stand-in del servidor del API en un puerto libre de loopback.
    /// </summary>
    public class ApiServerFixture : IDisposable
    {
        public ApiServer Server { get; }

        public ApiServerFixture()
        {
            // Port 0 asks the OS for any free port. The probe is stopped right away so that the
            // server can bind that number itself.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // accounts.txt must sit next to the test binary; the server keeps only lines of four
            // space-separated words: user, password, client id and client secret.
            Server = new ApiServer(port, Path.Combine(AppContext.BaseDirectory, "accounts.txt"));
            // Start returns at once. Requests are answered on a background task until Dispose
            // closes the listener and ends its accept loop.
            Server.Start();
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    /// <summary>
    /// xUnit builds one ApiServerFixture for all tests in this class and disposes it after the last
    /// one, so every test talks to the same server.
    /// </summary>
    public class DoAPITests : IClassFixture<ApiServerFixture>
    {
        private readonly string _url;

        public DoAPITests(ApiServerFixture fixture)
        {
            _url = fixture.Server.Url;
        }

        private DoAPI LoggedIn()
        {
            var api = new DoAPI();
            api.ApiUrl = _url;
            // Fails the calling test at once if demo/demo123 is not an account in accounts.txt,
            // since later calls need the client id and secret that login returns.
            Assert.True(api.Login("demo", "demo123"));
            return api;
        }

        /// <summary>
        /// Comprueba el método y los campos "nombre=valor" de una respuesta xml; "nombre!" es un campo que no se mandó.
        /// </summary>
        private static void Sent(string answer, string method, params string[] fields)
        {
            // The server names each element after a field, escaped with
            // XmlConvert.EncodeLocalName, so names that are not valid XML names must be decoded:
            // the field 1 comes back as element _x0031_ and is read here as key 1. An empty
            // answer, or one without a node element, makes this line throw and the test fail.
            var node = XElement.Parse(answer).Element("node").Elements()
                .ToDictionary(e => XmlConvert.DecodeName(e.Name.LocalName), e => e.Value);
            Assert.Equal(method, node["method"]);
            Assert.False(node.ContainsKey("key") || node.ContainsKey("sign"));
            foreach (string field in fields)
            {
                // A trailing ! means the field must be missing altogether, which differs from
                // being sent with an empty value, as googleAnalyticsId= is below.
                if (field.EndsWith("!"))
                {
                    Assert.False(node.ContainsKey(field.TrimEnd('!')), field);
                    continue;
                }
                // Splitting at the first = keeps any later = inside the value. A field that was
                // not sent makes the indexer throw KeyNotFoundException.
                string[] pair = field.Split('=', 2);
                Assert.Equal(pair[1], node[pair[0]]);
            }
        }

        [Fact]
        public void Login_GetsCredentialsThatSignLaterCalls()
        {
            var api = new DoAPI();
            api.ApiUrl = _url;
            // The password holds + and &, which the server's query parsing would read as a space
            // and a field separator, so login succeeds only if DoAPI escapes them.
            Assert.True(api.Login("prueba", "clave+4&56"));
            // The server answers 403 unless sign equals the lowercase hex SHA-1 of client id,
            // output, method and client secret, so an echoed answer shows that the credentials
            // from login sign correctly.
            Sent(api.doAccount_GetAccounts(), "doAccount_GetAccounts");
            // Checks that both constructors leave ApiUrl with the same default.
            Assert.Equal(new DoAPI().ApiUrl, new DoAPI("", "").ApiUrl);
        }

        [Fact]
        public void SignedCall_ByGetAndPost_InEachFormat()
        {
            var api = LoggedIn();
            // With the settings a new DoAPI has, output=xml is expected among the sent fields,
            // which is what lets Sent parse the answer.
            Sent(api.doMail_AddGroup("Noticias de enero"), "doMail_AddGroup", "title=Noticias de enero", "output=xml");
            // With POST the server reads the fields from the UTF-8 body instead of the query
            // string, and the & in the title must be escaped there too.
            api.HttpMethod = "POST";
            Sent(api.doMail_AddGroup("Ofertas & avisos"), "doMail_AddGroup", "title=Ofertas & avisos");

            api.ResponseFormat = "json";
            api.OutputHeader = true;
            // The server writes json as one object of string values, so id comes back as "8", not
            // as a number.
            var json = JsonDocument.Parse(api.doMail_DeleteGroup(8)).RootElement;
            Assert.Equal("doMail_DeleteGroup", json.GetProperty("method").GetString());
            Assert.Equal("8", json.GetProperty("id").GetString());

            api.HttpMethod = "GET";
            api.ResponseFormat = "serialized";
            // For any output other than xml or json, the server writes key=value lines: method
            // first, then the fields in the order they were sent. This exact string therefore also
            // fixes that output goes before id.
            Assert.Equal("method=doMail_DeleteGroup\noutput=serialized\nid=9\n", api.doMail_DeleteGroup(9));
        }

        [Fact]
        public void Mailing_GroupsAndSubscribers()
        {
            var api = LoggedIn();
            // Ids are expected joined with semicolons.
            Sent(api.doMail_Groups(new[] { 3, 5 }), "doMail_Groups", "ids=3;5");
            // A null id list is expected to go out as ids=0.
            Sent(api.doMail_Group_Subscribers(null), "doMail_Group_Subscribers", "ids=0");
            // An id of 0 is expected to be left out rather than sent as id=0.
            Sent(api.doMail_UpdateGroup(0, "Clientes"), "doMail_UpdateGroup", "title=Clientes", "id!");
            // The fixed field 1=1 is expected alongside id and email.
            Sent(api.doMail_GetSubscriber(2, "ana@example.com"), "doMail_GetSubscriber", "1=1", "id=2", "email=ana@example.com");
            Sent(api.doMail_AddSubscriberToGroup(4, "1;2"), "doMail_AddSubscriberToGroup", "id=4", "users=1;2");
            Sent(api.doMail_DeleteSubscriberEmail("ana@example.com"), "doMail_DeleteSubscriberEmail", "email=ana@example.com");
        }

        [Fact]
        public void Mailing_NewslettersCampaignsAndTemplates()
        {
            var api = LoggedIn();
            // Both an empty string and null leave out publishOnRss and googleAnalyticsId here.
            Sent(api.doMail_SendNewsletter("12", "3;4", "Enero", "<p>Hola</p>", "Hola", "", null), "doMail_SendNewsletter",
                "campaignId=12", "groups=3;4", "subject=Enero", "html=<p>Hola</p>", "plaintext=Hola", "publishOnRss!", "googleAnalyticsId!");
            // Here an empty html is left out, but an empty googleAnalyticsId is still sent with no
            // value, so the two newsletter methods treat empty strings differently.
            Sent(api.doMail_SendNewsletterToSubscriber("12", "7", "Enero", "", "", "1", ""), "doMail_SendNewsletterToSubscriber",
                "subscriber=7", "html!", "publishOnRss=1", "googleAnalyticsId=");
            Sent(api.doMail_AddCampaign("Rebajas"), "doMail_AddCampaign", "name=Rebajas");
            // Traces the rules for numbers and flags. Category -1 goes out empty and true becomes
            // True. A false showAssigned and a limitPagination of -1 are left out, while
            // initPagination 0 is sent.
            Sent(api.doMail_GetTemplates(-1, true, false, true, 0, -1), "doMail_GetTemplates",
                "category=", "isPublished=True", "showAssigned!", "showall=True", "initPagination=0", "limitPagination!");
        }

        [Fact]
        public void Forms()
        {
            var api = LoggedIn();
            Sent(api.doforms_GetNumForms(), "doforms_GetNumForms");
            Sent(api.doforms_GetForms(0, 10), "doforms_GetForms", "init=0", "end=10");
            Sent(api.doforms_GetFormTemplate(3), "doforms_GetFormTemplate", "id=3");
            // An id of 0 leaves out id.
            Sent(api.doForms_GetFormsPublicId(0), "doForms_GetFormsPublicId", "id!");
        }

        [Fact]
        public void Deals()
        {
            var api = LoggedIn();
            var date = new DateTime(2027, 2, 1);
            // The expected float and date values are built with the same culture-dependent
            // ToString that DoAPI is expected to use, so the check holds under any current
            // culture. slideimage3 is passed by name.
            Sent(api.doDeals_NewDeal("Pizza", "pizza.example", 9.5f, 20, 3, "Letra", "Masa fina", "Condiciones", 0, 0, "pizza", "Pizza al horno", 1, date,
                false, "", 2, 0, "N", date, date, "Dos pizzas", slideimage3: "s3.png"), "doDeals_NewDeal",
                "name=Pizza", "value=" + 9.5f, "realValue=20", "expiryDate=" + date, "isVideo=False", "forceCouponClosed=N", "description=Dos pizzas", "slideimage3=s3.png");
            Sent(api.doDeals_GetDeals(0, 10, "A", "2027-01-01", "2027-01-31", "pizza"), "doDeals_GetDeals",
                "init=0", "end=10", "status=A", "initDate=2027-01-01", "endDate=2027-01-31", "search=pizza");
            Sent(api.doDeals_Deal_Disable(4), "doDeals_Deal_Disable", "id=4");
            Sent(api.doDeals_DealsStats(4, 0, 5), "doDeals_DealsStats", "id=4", "init=0", "end=5");
            Sent(api.doDeals_ManageDealsStats(0, 5), "doDeals_ManageDealsStats", "init=0", "end=5");
            Sent(api.doDeals_UpdateDeal(4, "Pizza", "pizza.example", 9.5f, 20, 3, "Letra", "Masa fina", "Condiciones", 0, 0, "pizza", "Pizza al horno", 1, date,
                false, "", 2, 0, "N", date, date), "doDeals_UpdateDeal", "id=4", "name=Pizza");
        }

        [Fact]
        public void Deals_CouponsAndShops()
        {
            var api = LoggedIn();
            Sent(api.doDeals_CheckShopCoupon(9, 2), "doDeals_CheckShopCoupon", "id=9", "shopid=2");
            Sent(api.doDeals_ConfirmCoupon(9), "doDeals_ConfirmCoupon", "id=9");
            // status=A is expected although no argument is A, and the number 42001 is expected
            // back as cp=42001.
            Sent(api.doDeals_NewShop(1, "tienda", "Ana", "Ruiz", "ana@example.com", "600111222", "La Tienda", "Mayor 1", "Soria", "tienda.example", 42001, "B123", "latienda"),
                "doDeals_NewShop", "shopname=La Tienda", "cp=42001", "alias=latienda", "status=A", "createdby=1");
            Sent(api.doDeals_GetShopBalance(), "doDeals_GetShopBalance");
        }

        [Fact]
        public void Bot_ServicesConditionsActionsAndAccounts()
        {
            var api = LoggedIn();
            // linked=0 and shared=0 are expected although no argument is 0.
            Sent(api.doBot_NewService("Aviso", "Avisa", true, 3, "bot.example", "bot.png"), "doBot_NewService",
                "name=Aviso", "enabled=True", "productId=3", "linked=0", "shared=0");
            Sent(api.doBot_GetServices(false, true, 0, 10), "doBot_GetServices", "enabled=False", "private=True");
            Sent(api.doBot_GetConditions(1, 2, false, 0, 10), "doBot_GetConditions", "serviceid=2", "private=False");
            Sent(api.doBot_GetActions(1, 2, false, 6, 0, 10), "doBot_GetActions", "conditionid=6");
            Sent(api.doBot_EnableServiceAccount(4, 1), "doBot_EnableServiceAccount", "id=4", "value=1");
        }

        [Fact]
        public void Bot_TriggersQueueAndLogs()
        {
            var api = LoggedIn();
            Sent(api.doBot_UpdateTrigger(3, 6, 7, true, "hora", "correo", "Diario"), "doBot_UpdateTrigger", "conditionid=6", "actionid=7", "conditionAttrs=hora", "description=Diario");
            Sent(api.doBot_EnableTrigger(3), "doBot_EnableTrigger", "id=3");
            Sent(api.doBot_DisableTrigger(3), "doBot_DisableTrigger", "id=3");
            Sent(api.doBot_QueueTrigger(3), "doBot_QueueTrigger", "id=3");
            // With no arguments, PopTrigger is expected to send limit=100.
            Sent(api.doBot_PopTrigger(), "doBot_PopTrigger", "limit=100");
            // A false status is sent as False, the bool's own text.
            Sent(api.doBot_CreateTriggerLog(3, false, "fallo"), "doBot_CreateTriggerLog", "status=False", "log=fallo");
            Sent(api.doBot_GetLogsByAccount(2, "2027-01-01", "2027-01-31", "ok", 0, 10), "doBot_GetLogsByAccount", "id=2", "initDate=2027-01-01", "status=ok");
            Sent(api.doBot_GetTriggerLogsByDateStatistics(3, 0, 10), "doBot_GetTriggerLogsByDateStatistics", "id=3");
        }

        [Fact]
        public void Account_Data()
        {
            var api = LoggedIn();
            Sent(api.doAccount_GetTimezone(), "doAccount_GetTimezone");
            Sent(api.doAccount_GetProductsContracted(2, 0, 5), "doAccount_GetProductsContracted", "id=2", "init=0", "end=5");
            Sent(api.doAccount_GetAccountEmails(), "doAccount_GetAccountEmails");
            Sent(api.doAccount_GetWebsite(), "doAccount_GetWebsite");
            Sent(api.doAccount_UpdateAccesses("panel", "Panel"), "doAccount_UpdateAccesses", "link=panel", "title=Panel");
            Sent(api.doAccount_GetNumInvoices(), "doAccount_GetNumInvoices");
            Sent(api.doAccount_GetPack(1), "doAccount_GetPack", "id=1");
            Sent(api.doAccount_GetAccountUsers(), "doAccount_GetAccountUsers");
        }

        [Fact]
        public void Account_SignUpLoginAndReminder()
        {
            var api = LoggedIn();
            Sent(api.doAccount_Register("luis@example.com", "secreto", "Luis SL", "600999888", "Luis", "Gil", "es", "5"), "doAccount_Register",
                "email=luis@example.com", "password=secreto", "company=Luis SL", "surnames=Gil", "accountparentid=5");
            Sent(api.doAccount_Login("luis@example.com", "secreto"), "doAccount_Login", "user=luis@example.com", "pass=secreto");
            Sent(api.doAccount_RememberPassword("luis@example.com"), "doAccount_RememberPassword", "email=luis@example.com");
        }

        [Fact]
        public void Sms_GroupsAndSubscribers()
        {
            var api = LoggedIn();
            Sent(api.doSms_Groups("0"), "doSms_Groups", "ids=0");
            Sent(api.doSms_Group_Subscribers("2;3"), "doSms_Group_Subscribers", "ids=2;3");
            Sent(api.doSms_AddGroup("Clientes"), "doSms_AddGroup", "title=Clientes");
            // As with the mail method, an id of 0 is left out while 1=1 is still sent.
            Sent(api.doSms_GetSubscriber(0, "600111222"), "doSms_GetSubscriber", "1=1", "id!", "mobile=600111222");
            Sent(api.doSms_RemoveSubscriberToGroup(4, "1;2"), "doSms_RemoveSubscriberToGroup", "id=4", "users=1;2");
        }

        [Fact]
        public void Sms_SendingCampaignsCreditsAndTemplates()
        {
            var api = LoggedIn();
            var date = new DateTime(2027, 1, 15, 10, 30, 0);
            // An empty description is expected to be left out.
            Sent(api.doSms_SendSMS(5, "1;2", "Hola", ""), "doSms_SendSMS", "campaignId=5", "groups=1;2", "message=Hola", "description!");
            // Campaign 0 is expected as an empty campaignId and the phones joined with semicolons.
            // The + must also survive, which means it is escaped, since the server would otherwise
            // read it as a space in a query string.
            Sent(api.doSms_SendSMS_Phones(0, new[] { "+34600111222", "600333444" }, "Hola", "Aviso", date), "doSms_SendSMS_Phones",
                "campaignId=", "phones=+34600111222;600333444", "sendDate=" + date);
            Sent(api.doSms_AddCampaign("Enero"), "doSms_AddCampaign", "name=Enero");
            Sent(api.doSms_GetCredits(), "doSms_GetCredits");
            // Category 0 leaves out the field, unlike doMail_GetTemplates, where -1 sends it
            // empty.
            Sent(api.doSms_GetTemplates(0), "doSms_GetTemplates", "category!");
        }

        [Fact]
        public void Errors_WrongPasswordWrongSecretAndUnknownFormat()
        {
            var api = new DoAPI();
            api.ApiUrl = _url;
            // No account matches demo with this password, so the server returns no client_id or
            // client_secret and Login gives false.
            Assert.False(api.Login("demo", "otra"));

            // Built with a client id and secret instead of Login. A secret that is not the one
            // stored for that key fails the server's sign check, which answers 403 with no body,
            // and the call is expected to give an empty string.
            var wrong = new DoAPI("cid-demo-0001", "sec-otra");
            wrong.ApiUrl = _url;
            Assert.Equal("", wrong.doSms_GetCredits());

            api = LoggedIn();
            // An answer format other than xml, json and serialized is expected to give an empty
            // string.
            api.ResponseFormat = "html";
            Assert.Equal("", api.doSms_GetCredits());
        }
    }
}
