// Stand-in for the game's server: the web host. Kestrel on 127.0.0.1 only, one POST route per path the
// client calls (PlayerDatabaseUtils.BASE_DATABASE_URL + the *API classes' suffixes). The client reaches it
// as an HTTP proxy (http_proxy), so requests arrive in absolute form ("POST http://api.game-server.example/...");
// Kestrel routes those by their path like any other request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public sealed class StandInServer : IAsyncDisposable
    {
        private readonly WebApplication app;

        /// <summary>
        /// http://127.0.0.1:PORT/, the value for http_proxy.
        /// </summary>
        public readonly Uri url;

        /// <summary>
        /// Accounts, tokens, saves, mails and stress tests, all in memory.
        /// </summary>
        public readonly ServerState state;

        /// <summary>
        /// While set, the server drops every connection (HttpContext.Abort), as a server that is down:
        /// the client gets no response at all.
        /// </summary>
        public volatile bool is_down;

        /// <summary>
        /// The mails "sent" so far, oldest first (also at GET /_test/mails).
        /// </summary>
        public IReadOnlyList<Mail> mails
        {
            get { return state.getMails(); }
        }

        private StandInServer(WebApplication the_app, ServerState the_state)
        {
            app = the_app;
            state = the_state;
            url = new Uri(app.Urls.First());
        }

        /// <summary>
        /// Starts listening on 127.0.0.1:port (0 picks a free port). data_directory holds the data files;
        /// null means the data folder beside this assembly.
        /// </summary>
        public static async Task<StandInServer> StartAsync(int port = 0, string data_directory = null)
        {
            ServerState state = new ServerState(GameData.load(data_directory ?? GameData.defaultDirectory()));

            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
            {
                ApplicationName = typeof(StandInServer).Assembly.GetName().Name,
                ContentRootPath = AppContext.BaseDirectory,
                Args = new string[0]
            });
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, port));

            WebApplication app = builder.Build();
            StandInServer server = null;
            app.Use(async (HttpContext context, RequestDelegate next) =>
            {
                if (server != null && server.is_down)
                {
                    context.Abort();
                    return;
                }
                await next(context);
            });
            mapRoutes(app, state);

            await app.StartAsync();
            server = new StandInServer(app, state);
            return server;
        }

        public Task WaitForShutdownAsync()
        {
            return app.WaitForShutdownAsync();
        }

        public async ValueTask DisposeAsync()
        {
            await app.StopAsync();
            await app.DisposeAsync();
        }

        private static void mapRoutes(WebApplication app, ServerState state)
        {
            mapForm(app, "/account_manager/no_login/create_account/", state.createAccount);
            mapForm(app, "/account_manager/no_login/fetch_user_token/", state.fetchUserToken);
            mapForm(app, "/account_manager/no_login/change_username/", state.changeUsername);
            mapForm(app, "/account_manager/no_login/send_forgot_password_email/", state.sendForgotPasswordEmail);
            mapForm(app, "/account_manager/no_login/send_forgot_username_email/", state.sendForgotUsernameEmail);

            mapForm(app, "/account_manager/login/verify_authentication/", state.verifyAuthentication);
            mapForm(app, "/account_manager/login/destroy_user_token/", state.destroyUserToken);
            mapForm(app, "/account_manager/login/fetch_all_account_data/", state.fetchAllAccountData);
            mapForm(app, "/account_manager/login/save_all_account_data/", state.saveAllAccountData);

            mapForm(app, "/game_data_package_manager/no_login/fetch_game_data_package/", state.fetchGameDataPackage);
            mapForm(app, "/localization_package_manager/no_login/fetch_localization_package/", state.fetchLocalizationPackage);
            mapForm(app, "/message_of_the_day_manager/no_login/fetch_message_of_the_day_definitions/", state.fetchMessageOfTheDayDefinitions);

            mapForm(app, "/stress_test_manager/no_login/stress_test_load_start/", state.stressTestLoadStart);
            mapForm(app, "/stress_test_manager/no_login/stress_test_load_end/", state.stressTestLoadEnd);
            mapForm(app, "/stress_test_manager/no_login/stress_test_save_start/", state.stressTestSaveStart);
            mapForm(app, "/stress_test_manager/no_login/stress_test_save_end/", state.stressTestSaveEnd);

            app.MapGet("/_test/mails", (HttpContext context) => Reply.writeRaw(context, 200, state.mailsAsJson()));

            // Any other path: a JSON error the client can parse (it parses every reply below 500).
            app.MapFallback((HttpContext context) => Reply.error(404, "The game server does not know this request.",
                "No API at " + context.Request.Method + " " + context.Request.Path + ".").write(context));
        }

        private static void mapForm(WebApplication app, string path, Func<RequestForm, Reply> handler)
        {
            app.MapPost(path, async (HttpContext context) =>
            {
                RequestForm form = await RequestForm.read(context);
                Reply reply = handler(form);
                await reply.write(context);
            });
        }
    }
}
