/*
 * Logs in to the API at the URL in the first argument with the user and password that follow, then
 * prints the answers of three calls: a new mail group, a new subscriber and a scheduled SMS to two
 * phones.
 */
using System;

namespace Tordatro.Example
{
    public static class Program
    {
        /// <summary>
        /// Uso: URL_DEL_API USUARIO CONTRASEÑA
        /// </summary>
        public static int Main(string[] args)
        {
            var api = new DoAPI();
            api.ApiUrl = args[0];
            if (!api.Login(args[1], args[2]))
            {
                Console.WriteLine("No se pudo iniciar sesión en " + args[0]);
                return 1;
            }
            Console.WriteLine("Sesión iniciada como " + args[1]);
            Console.WriteLine(api.doMail_AddGroup("Noticias"));
            Console.WriteLine(api.doMail_AddSubscriber("ana@example.com"));
            Console.WriteLine(api.doSms_SendSMS_Phones(7, new[] { "600111222", "600333444" }, "Hola", "Aviso", new DateTime(2027, 1, 15, 10, 30, 0)));
            return 0;
        }
    }
}
