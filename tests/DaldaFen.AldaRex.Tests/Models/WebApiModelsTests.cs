/*
 * Tests web API models in isolation. It covers Omnidesk webhook form data converted to nested JSON
 * and bound, with attachment links appended to the message. It also covers an interface-typed
 * property read as its concrete class, support bot autoreplies chosen by working hours and
 * language, and the regex patterns that accept hand history links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DaldaFen.AldaRex.CRM.Domain.DTOs;
using DaldaFen.AldaRex.WebAPI.Models.Omnidesk;
using DaldaFen.AldaRex.WebAPI.Models.Omnidesk.Parsers;
using DaldaFen.AldaRex.WebAPI.Settings;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using Xunit;

namespace DaldaFen.AldaRex.Tests.Models
{
    public class WebApiModelsTests
    {
        [Fact]
        public void WebhookFormKeysBecomeNestedJsonThatBinds()
        {
            // The keys use bracket notation. Index 1 is listed before index 0, so the expected URL
            // order shows that array items are placed by index, not by insertion order.
            var form = new Dictionary<string, StringValues>
            {
                ["type"] = "new_message",
                ["object[content]"] = "hello",
                ["object[attachments][1][url]"] = "http://127.0.0.1/b.png",
                ["object[attachments][0][url]"] = "http://127.0.0.1/a.png",
            };

            var webhook = OmnideskWebhookParser.ConvertToJsonObject(form).ToObject<OmnideskWebhook>();
            // Per the assertions below, each attachment URL is appended to the content on its own
            // line, after the text, in index order.
            webhook.WrapLineAttachments();

            Assert.Equal("new_message", webhook.Type);
            Assert.Equal(new[] { "http://127.0.0.1/a.png", "http://127.0.0.1/b.png" }, webhook.Object.Attachments.Select(x => x.Url));
            Assert.Equal("hello\nhttp://127.0.0.1/a.png\nhttp://127.0.0.1/b.png", webhook.Object.Content);
        }

        [Fact]
        public void WebhookArrayIndexPastTheEntriesThrows()
        {
            // Index 5 with no entries 0–4 before it is rejected with the message "Invalid array
            // index".
            var form = new Dictionary<string, StringValues> { ["object[attachments][5][url]"] = "x" };

            var error = Assert.Throws<ArgumentException>(() => OmnideskWebhookParser.ConvertToJsonObject(form));
            Assert.Equal("Invalid array index", error.Message);
        }

        [Fact]
        public void InterfacePropertyIsReadAsItsClass()
        {
            // The JSON has no type information, yet Case is expected to be an OmnideskCase
            // instance.
            var wrap = JsonConvert.DeserializeObject<OmnideskCaseWrap>("{\"case\":{\"case_id\":42,\"subject\":\"s\"}}");

            var omnideskCase = Assert.IsType<OmnideskCase>(wrap.Case);
            Assert.Equal(42, omnideskCase.CaseId);
        }

        [Fact]
        public void SupportBotRepliesByWorkingHoursAndLanguage()
        {
            // Hours 0 to 24 cover the whole day, so "working" is expected whatever the current
            // time. Setting End to 0 below leaves no working hours, so the reply switches to
            // "closed".
            var settings = new SupportBotSettings
            {
                Start = 0,
                End = 24,
                Autoreply = new Autoreply
                {
                    Working = new AutoreplyMessages { EN = new List<string> { "working" }, RU = new List<string> { "работаем" } },
                    NotWorking = new AutoreplyMessages { EN = new List<string> { "closed" }, RU = new List<string> { "закрыто" } }
                }
            };

            Assert.Equal("working", settings.GetMessage());
            Assert.Equal("работаем", settings.GetMessage(isRu: true));

            settings.End = 0;
            Assert.Equal("closed", settings.GetMessage());
            Assert.Equal("закрыто", settings.GetMessage(isRu: true));
        }

        [Fact]
        public void VerificationRulesAllowPokerStarsLinksOnly()
        {
            var patterns = PokerRoomVerificationRules.Get().PokerStars.HandHistoryRegexPatterns;

            // The report host's link must match at least one pattern, while the same path on a
            // local address must match none.
            Assert.Contains(patterns, p => Regex.IsMatch("http://reports.rationalwebservices.com/hands/h1.zip", p));
            Assert.DoesNotContain(patterns, p => Regex.IsMatch("http://127.0.0.1/hands/h1.zip", p));
        }
    }
}
