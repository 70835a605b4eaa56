// Stands in for the product's web API: the /ht/ and /banners/ routes HsApiClient calls, answered by the project's own code, and its log upload data service.
using AutoMapper;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Core;
using DaldaFen.AldaRex.CRM.Domain.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Ex;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Ex.Security;
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.DLL.GGPokerok.PokerCraft;
using DaldaFen.AldaRex.DLL.GGPokerok.PokerCraft.Models;
using DaldaFen.AldaRex.DLL.Tools.Download;
using DaldaFen.AldaRex.WebAPI.Models.Banners;
using DaldaFen.AldaRex.WebAPI.Models.HyperTracker;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using SqlServerOnSqlite;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace WebApi
{
    public static class WebApiServer
    {
        private static readonly ConcurrentDictionary<string, UserDTO> _tokens = new ConcurrentDictionary<string, UserDTO>();
        private static IMapper Mapper => ServiceMapperProfile9.Mapper;

        public static void Main(string[] args) => Build(args).Run();

        /// <summary>Starts the server (e.g. "--urls", "http://127.0.0.1:0"); the bound address is in Urls.</summary>
        public static WebApplication Start(params string[] args)
        {
            WebApplication app = Build(args);
            app.Start();
            return app;
        }

        public static WebApplication Build(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            WebApplication app = builder.Build();
            IConfiguration config = app.Configuration;
            UseDatabase(config.GetConnectionString("AldaRexDBConnection"));

            // An error goes back as a 500 whose body is its message, which the client shows after "API: ".
            app.Use(async (context, next) =>
            {
                try
                {
                    await next(context);
                }
                catch (Exception err)
                {
                    context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                    await context.Response.WriteAsync(JsonConvert.SerializeObject(err.GetBaseException().Message));
                }
            });

            app.MapPost("/ht/Login", async Task<IResult> (HttpRequest r) =>
            {
                LoginModel login = await Body<LoginModel>(r);
                if (login?.Username != config["ApiUser:Username"] || login?.Password != config["ApiUser:Password"])
                    return Results.BadRequest("Wrong user name or password.");
                return Db(uow =>
                {
                    WebUser webUser = uow.WebUsers.FirstOrDefault(x => x.Username == login.Username && x.CrmUserId != null);
                    if (webUser == null)
                    {
                        // The configured user gets its player on first sign-in, so a new database can be used at once.
                        Player player = new Player { Username = login.Username };
                        uow.Players.Add(player);
                        uow.Complete();
                        webUser = new WebUser { Username = login.Username, Email = login.Username + "@localhost", Password = "-", Salt = "-", Sex = "m", CrmUserId = player.Id };
                        uow.WebUsers.Add(webUser);
                        uow.Complete();
                        // A new database also gets the pool periods the app reads, unless one reaches the current period: the current
                        // one and the five before it, oldest first, each from the 26th (Eastern time) to the end of the 25th of the
                        // next month, back to back.
                        DateTime now = DateTime.UtcNow.UtcToEasternTime();
                        DateTime current = new DateTime(now.Year, now.Month, 26).AddMonths(now.Day > 25 ? 0 : -1);
                        if (!uow.PoolPeriods.Any(x => x.PokerStarsEndDate >= current))
                            for (int i = -5; i <= 0; i++)
                            {
                                DateTime begin = current.AddMonths(i), end = current.AddMonths(i + 1).AddMilliseconds(-1);
                                uow.PoolPeriods.Add(new PoolPeriod { Name = begin.ToString("yyyy-MM-dd"), PokerStarsBeginDate = begin, PokerStarsEndDate = end,
                                    PartyPokerBeginDate = begin, PartyPokerEndDate = end, WinamaxBeginDate = begin, WinamaxEndDate = end });
                                uow.Complete();
                            }
                    }
                    string token = Guid.NewGuid().ToString("N");
                    _tokens[token] = new UserDTO { UserWebID = webUser.Id, UserCrmID = webUser.CrmUserId.Value, Token = token };
                    return Json(new UserDTO { UserWebID = webUser.Id, UserCrmID = webUser.CrmUserId.Value, Token = EncryptionHelper.Encrypt(token, null) });
                });
            });

            RouteGroupBuilder ht = app.MapGroup("/ht");
            ht.AddEndpointFilter(async (context, next) =>
            {
                string auth = context.HttpContext.Request.Headers.Authorization.ToString();
                if (!auth.StartsWith("Bearer ") || !_tokens.ContainsKey(auth.Substring(7)))
                    return Results.Unauthorized();
                return await next(context);
            });

            ht.MapGet("/GetPlayer", (int userCrmID) => Db(uow => Json(new PlayerDTO
            {
                ScreenNames = uow.ScreenNames.GetPlayerScreenNames(userCrmID, true).Select(x => Mapper.Map<ScreenNameDTO>(x)).ToList()
            })));
            ht.MapGet("/GetWebUser", (int userWebID) => Db(uow =>
            {
                WebUser webUser = uow.WebUsers.GetCrmUser(userWebID);
                return Json(new WebUserDTO { Username = webUser.Username, Email = webUser.Email });
            }));
            ht.MapGet("/GetPoolPeriod", (int targetPoolIndex) => Db(uow => Json(Mapper.Map<PoolPeriodDTO>(PoolByIndex(uow, targetPoolIndex)))));
            // PoolID 0 or less is taken as a pool index, as the player app passes GetPlayerPoolContracts(0) for the current pool;
            // with no such pool, id 0 finds no contract.
            ht.MapGet("/GetPlayerPoolContracts", (int userCrmID, int poolID) => Db(uow =>
            {
                int poolId = poolID > 0 ? poolID : PoolByIndex(uow, poolID)?.Id ?? 0;
                return Json(uow.PokerPoolContracts.GetPlayerContracts(userCrmID, poolId, poolId, true, true).Select(x => Mapper.Map<PoolContractDTO>(x)).ToList());
            }));
            ht.MapGet("/GetTournDescriptions", () => Db(uow =>
                Json(uow.TournDescriptions.GetTournamentDescriptions(null, true, true).Select(x => Mapper.Map<TournamentDescriptionDTO>(x)).ToList())));
            // Tournaments of the active screen names; with none, the refusal the app shows as its notice.
            ht.MapGet("/GetPlayerTournaments", (int userCrmID, DateTime fromDate, DateTime toDate) => Db(uow =>
            {
                List<ScreenName> active = uow.ScreenNames.GetPlayerScreenNames(userCrmID, true).Where(x => x.IsActive).ToList();
                if (active.Count == 0)
                    return Results.BadRequest("No active screen name: activate your screen name to see your tournaments.");
                return Json(active.SelectMany(s => uow.Tournaments.GetScreenNameTournaments(s.Id, true, false, fromDate, toDate, true))
                    .Select(x => Mapper.Map<TournamentDTO>(x)).ToList());
            }));
            foreach (string room in new[] { "Winamax", "IPoker", "PartyPoker", "PokerStars" })
                ht.MapGet("/Get" + room + "Data", () => Json(new SiteDataDTO
                {
                    IPAddresses = config.GetSection("SiteData:" + room + ":IPAddresses").Get<List<string>>() ?? new List<string>(),
                    SiteMirrors = config.GetSection("SiteData:" + room + ":SiteMirrors").Get<List<string>>() ?? new List<string>()
                }));
            ht.MapGet("/GetPokerRoomVerificationRules", () => Json(PokerRoomVerificationRules.Get()));

            ht.MapPost("/SendTournamentList", async (HttpRequest r) =>
            {
                TournamentListDTO list = await Body<TournamentListDTO>(r);
                return Db(uow => Imported(new DataImportFacade().ServiceTournamentsList(list, !list.IsLiveSessionMode, uow, Mapper)));
            });
            ht.MapPost("/SendAuditRecordList", async (HttpRequest r) =>
            {
                AuditRecordMapListDTO list = await Body<AuditRecordMapListDTO>(r);
                return Db(uow => Imported(new DataImportFacade().ServiceAuditRecordsList(list, uow, Mapper)));
            });
            // The audit the link names is fetched with the player's password and imported, which writes its import log row; a
            // failed download (a wrong password above all) gets a log row of its own, and either failure goes back as the error.
            ht.MapPost("/SendAuditDownloadUrl", async (HttpRequest r) =>
            {
                AuditDownloadUrlModel model = await Body<AuditDownloadUrlModel>(r);
                string user = _tokens[r.Headers.Authorization.ToString().Substring(7)].UserCrmID.ToString();
                string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), config["AuditDownload:DirectoryPath"], Guid.NewGuid().ToString("N"))).FullName;
                string path;
                try
                {
                    path = await new PokerStarsAuditHistoryDownloadFacade().DownloadAsync(model.Url, model.Password, folder, user, CancellationToken.None);
                }
                catch (Exception err)
                {
                    return Db(uow =>
                    {
                        DataImportLog log = new DataImportLog
                        {
                            DateTime = DateTime.UtcNow,
                            DataImportType = DataImportTypeEnum.AuditHistoryFile,
                            DataImportSource = DataImportSourceEnum.HTVerified,
                            DataImportStatus = DataImportStatusEnum.Error,
                            FileName = model.Url,
                            Details = "Audit download of player " + user + " failed: " + err.GetBaseException().Message
                        };
                        uow.DataImportLogs.Add(log);
                        uow.Complete();
                        return Results.BadRequest(log.Details);
                    });
                }
                return Imported(new DataImportFacade().AuditHistoryFile(path, Path.Combine(folder, "done"), Path.Combine(folder, "failed"), DataImportSourceEnum.HTVerified, CancellationToken.None));
            });
            ht.MapPost("/CreateScreenName", async (HttpRequest r) =>
            {
                CreateScreenNameModel model = await Body<CreateScreenNameModel>(r);
                return Db(uow =>
                {
                    if (uow.ScreenNames.Exists(model.ScreenName, model.PokerRoom))
                        return Results.BadRequest("Screen name " + model.ScreenName + " already exists in " + model.PokerRoom + ".");
                    ScreenName screenName = new ScreenName { PlayerId = model.UserCrmID, Name = model.ScreenName, PokerRoom = model.PokerRoom, PokerRoomReservation = model.Reservation, IsActive = model.IsActive };
                    uow.ScreenNames.Add(screenName);
                    uow.Complete();
                    return Json(screenName.Id);
                });
            });
            ht.MapPost("/ChangeScreenNameReservation", async (HttpRequest r) =>
            {
                ChangeScreenNameReservationModel model = await Body<ChangeScreenNameReservationModel>(r);
                return Db(uow =>
                {
                    ScreenName screenName = uow.ScreenNames.Get(model.ScreenNameID);
                    if (screenName == null)
                        return Results.BadRequest("Screen name " + model.ScreenNameID + " not found.");
                    screenName.PokerRoomReservation = model.Reservation;
                    return Json(uow.Complete());
                });
            });
            ht.MapPost("/UploadGGPokerokV2", async (HttpRequest r) =>
            {
                UploadGGPokerokModel model = await Body<UploadGGPokerokModel>(r);
                return Db(uow =>
                {
                    UploadGGPokerokResultDTO result = new UploadGGPokerokResultDTO();
                    try
                    {
                        PokerCraftApiClient.DefaultBaseUrl = config["GGPokerok:PokerCraftUrl"] ?? PokerCraftApiClient.DefaultBaseUrl;
                        GGPokerokImportFacade facade = new GGPokerokImportFacade(model.ApiKey, config["GGPokerok:DecryptServiceUrl"]);
                        Tuple<ScreenName, PokerCraftPlayerInfo> scrName = facade.GetGGPokerokScrName(model.UserCrmID, uow);
                        List<long> numbers = facade.ImportFromPokerCraft(scrName.Item1, scrName.Item1.GGNetworkBrandId, scrName.Item1.GGNetworkSiteId,
                            model.FromDate, model.ToDate, Path.Combine(Path.GetTempPath(), config["GGPokerok:DirectoryPath"]), null, uow);
                        result.Tournaments = uow.Tournaments.GetTournamentsByNumber(scrName.Item1.Id, numbers, true).Select(x => Mapper.Map<TournamentDTO>(x)).ToList();
                        result.Message = result.Tournaments.Count + " tournaments imported.";
                    }
                    catch (Exception err)
                    {
                        result.ErrorCode = 1;
                        result.ErrorMessage = err.Message;
                    }
                    return Json(result);
                });
            });
            ht.MapPost("/SendActionLog", async (HttpRequest r) =>
            {
                LogDTO log = await Body<LogDTO>(r);
                return Db(uow => { new DataImportFacade().SaveClientActionLog(log, uow, Mapper); return Json(1); });
            });
            ht.MapGet("/CanSendStreamLogs", (int userCrmID) => Json(new CanSendStreamLogsDTO
            {
                LogTypes = config.GetSection("StreamLogs:LogTypes").Get<List<StreamLogType>>() ?? new List<StreamLogType>(),
                LogLevels = config.GetSection("StreamLogs:LogLevels").Get<List<StreamLogLevel>>() ?? new List<StreamLogLevel>()
            }));
            ht.MapPost("/SendStreamLogs", async (HttpRequest r) =>
            {
                StreamLogListDTO list = await Body<StreamLogListDTO>(r);
                return Db(uow => { new DataImportFacade().SaveHyperTrackerStreamLogs(list, uow, Mapper); return Json(list.Logs.Count); });
            });

            // The data service the player app sends its logs to (HyperTrackerServiceDataClient.UploadFile, SOAP 1.1, text encoding,
            // streamed): the FileName header names the file, the body's FileByteStream holds it in base64; it is kept in the folder
            // of LogUpload:DirectoryPath, and the reply is an empty envelope.
            app.MapPost("/HyperTrackerServiceData.svc", async (HttpRequest r) =>
            {
                string folder = Directory.CreateDirectory(Path.Combine(app.Environment.ContentRootPath, config["LogUpload:DirectoryPath"])).FullName;
                string fileName = null;
                using (XmlReader xml = XmlReader.Create(r.Body, new XmlReaderSettings { Async = true }))
                    while (!xml.EOF)
                        if (xml.NodeType == XmlNodeType.Element && xml.LocalName == "FileName")
                            fileName = Path.GetFileName(await xml.ReadElementContentAsStringAsync());
                        else if (xml.NodeType == XmlNodeType.Element && xml.LocalName == "FileByteStream")
                            using (FileStream file = File.Create(Path.Combine(folder, fileName)))
                            {
                                byte[] buffer = new byte[65536];
                                for (int read; (read = await xml.ReadElementContentAsBase64Async(buffer, 0, buffer.Length)) > 0;)
                                    await file.WriteAsync(buffer, 0, read);
                            }
                        else
                            await xml.ReadAsync();
                return Results.Text("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body/></s:Envelope>", "text/xml; charset=utf-8");
            });

            // With no campaign at all there is no time stamp to give (Timestamp() throws), so the default one goes out.
            app.MapGet("/banners/GetAdvState", () => Db(uow =>
            {
                int count = uow.AdvCampaigns.Count();
                return Json(new AdvStateModel { TimeStamp = count == 0 ? default(DateTime) : uow.AdvCampaigns.Timestamp(), Count = count });
            }));
            // Running campaigns for the place, or the default ones when none runs there; WhomToShowJson is not applied.
            app.MapGet("/banners/GetAdvBanners", (int webUserID, BannerPlace place, SizeOfBanner size) => Db(uow =>
            {
                List<AdvCampaign> campaigns = uow.AdvCampaigns.GetRunningCampaigns().Where(x => x.WhereToShow.HasFlag(place)).ToList();
                if (campaigns.Count == 0)
                    campaigns = uow.AdvCampaigns.GetDefaultCampaigns().Where(x => x.WhereToShow.HasFlag(place)).ToList();
                return Json(campaigns.SelectMany(c => c.Banners.Where(b => b.Size == size)
                    .Select(b => new AdvBannerModel { Place = place, Size = b.Size, Image = b.Image, Url = c.Url })).ToList());
            }));
            return app;
        }

        /// <summary>
        /// Run on its own, the server gives EF its SQLite provider and the connection string of its settings; started inside
        /// a process whose config file names AldaRexDBConnection (the tests), it uses that one.
        /// </summary>
        private static void UseDatabase(string connectionString)
        {
            if (System.Configuration.ConfigurationManager.ConnectionStrings["AldaRexDBConnection"] != null)
                return;
            DbConfiguration.SetConfiguration(new SqlServerOnSqliteConfiguration());
            // ConfigurationManager's collection is read-only once loaded: it is opened to take the one entry.
            typeof(System.Configuration.ConfigurationElementCollection).GetField("_readOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(System.Configuration.ConfigurationManager.ConnectionStrings, false);
            System.Configuration.ConfigurationManager.ConnectionStrings.Add(new System.Configuration.ConnectionStringSettings("AldaRexDBConnection", connectionString, SqlServerOnSqliteConfiguration.ProviderName));
        }

        private static PoolPeriod PoolByIndex(IUnitOfWork uow, int index)
        {
            PoolPeriod pool = uow.PoolPeriods.GetCurrentPool(PokerRoomEnum.PokerStars);
            for (int i = index; i < 0 && pool != null; i++)
                pool = uow.PoolPeriods.GetPreviousPool(pool.Id, true);
            return pool;
        }

        private static IResult Imported(DataImportLog log) =>
            log.DataImportStatus == DataImportStatusEnum.Error ? Results.BadRequest(log.Details) : Json(1);

        private static IResult Db(Func<IUnitOfWork, IResult> answer)
        {
            using (IUnitOfWork uow = new UnitOfWork(new SchoolDBContext()))
                return answer(uow);
        }

        private static IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value), "application/json");

        private static async Task<T> Body<T>(HttpRequest request)
        {
            using (StreamReader reader = new StreamReader(request.Body))
                return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
        }
    }
}
