/*
 * Routes events pushed by the server to client-side handlers. A static table maps each request
 * method and endpoint pattern to an action that parses the event's JSON payload into a typed model
 * and then updates game managers, the UI or the message hub. ExecuteEvent is the single entry
 * point. It picks the table for the event's method, turns each pattern into an anchored regular
 * expression and runs every handler whose pattern matches the endpoint. Patterns use ':id' for one
 * path segment, and handlers that need those ids read them back by position from the event's
 * endpoint list.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Assets.MarkUX.ViewModels.Models;
using Assets.Script.Game.Alliance;
using Assets.Script.Game.Managers;
using Assets.Script.Utility.Messaging.MessageTypes;
using Newtonsoft.Json;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;

public class EventFacade
{
    #region EndpointSubscriptions

    /// <summary>
    /// Keyed first by method, then by endpoint pattern. Post entries announce new objects, Put
    /// entries announce updates and Delete entries announce removals. The Get table is empty, so
    /// Get events are accepted but run nothing. Patterns are literal paths except for ':id', which
    /// ExecuteEvent widens to any single segment.
    /// </summary>
    private static readonly Dictionary<RequestMethod, Dictionary<string, Action<SharedEvent>>> Endpoints = new Dictionary
        <RequestMethod, Dictionary<string, Action<SharedEvent>>>
    {
        {
            RequestMethod.Get,
            new Dictionary<string, Action<SharedEvent>>()
        },
        //Receive
        {
            RequestMethod.Post,
            new Dictionary<string, Action<SharedEvent>>
            {
                {
                    "/chat",
                    serverEvent =>
                    {
                        Debugger.Info("New chat post received!", Debugger.LogCategory.EventService);
                        // The payload is rendered back to text and parsed as JSON into the chat
                        // model. A malformed payload throws here, before anything is published.
                        var chatMessage = JsonConvert.DeserializeObject<SharedChatMessage>(serverEvent.Data.ToString());
                        // Published for every chat post, the user's own included, so subscribers
                        // get the full stream. Only the sound and the on-screen chat entry below
                        // are limited to other users' messages.
                        MessageHub.Instance.Publish(new TinyChatMessage(null)
                        {
                            Messages = new List<SharedChatMessage> {chatMessage}
                        });

                        if (!UserObject.Instance.IsMe(chatMessage.UserId))
                        {
                            AudioHandler.Instance.FxManager.PlayOneShot("new_mail");
                            Chat.Instance.CreateChatMessage(chatMessage);
                        }
                    }
                },
                {
                    "/bases",
                    a => { Debugger.Info("New base!", Debugger.LogCategory.EventService); }
                },
                {
                    "/bases/:id/exploration",
                    a => { Debugger.Info("New exploration!", Debugger.LogCategory.EventService); }
                },
                {
                    "/reports",
                    serverEvent => //Attack/Defence report
                    {
                        Debugger.Info("New attack/defence report received!", Debugger.LogCategory.EventService);

                        // The alert and the sound fire before the payload is parsed, so they still
                        // happen if deserialization then throws.
                        AlertsManager.Instance.Add(LanguageManager.getText((int)TID.TID_ALERT_A_D_REPORT), HudAlertType.Info, HudAlertDuration.Normal);
                        AudioHandler.Instance.FxManager.PlayOneShot("new_mail");

                        var jsonObject = JsonConvert.DeserializeObject<SharedAttackReport>(serverEvent.Data.ToString());
                        // The single report is wrapped in a one-element list, the same shape
                        // subscribers get for batches.
                        MessageHub.Instance.Publish(new TinyAttDefReportMessage(null)
                        {
                            Reports = new List<SharedAttackReport> {jsonObject}
                        });

                        // Check if this report is an attack report where the user is the attacker. 
                        // If so it means we should update the user experience.
                        UiUser.Instance.UpdateExperienceFromAttackReport(jsonObject);
                    }
                },
                {
                    "/attacks",
                    serverEvent =>
                    {
                        // Check if our base is the target. If so add this event to troop moves
                        Debugger.Info("New attack!", Debugger.LogCategory.EventService);
                        var attack = JsonConvert.DeserializeObject<ClientAttack>(serverEvent.Data.ToString());
                        // Only attacks aimed at one of this user's bases are tracked; all others
                        // are parsed and then dropped.
                        if (attack.TargetBase.UserId == UserObject.MyUser.Id)
                        {
                            // The attack goes into the shared static Troops.Attacks list and also
                            // gets an on-map movement through the Troops instance.
                            Troops.Attacks.Add(attack);
                            Troops.Instance.CreateAttackMovement(attack);
                        }
                    }
                },
                {
                    "/alliances/:id/chat",
                    serverEvent =>
                    {
                        // Create alliance chat message
                        Debugger.Info("New alliance chat message!", Debugger.LogCategory.EventService);
                        // The sound plays for every alliance chat message, the user's own
                        // included. Only the chat entry is limited to messages from other users.
                        AudioHandler.Instance.FxManager.PlayOneShot("new_mail");
                        var jsonObject = JsonConvert.DeserializeObject<SharedChatMessage>(serverEvent.Data.ToString());
                        if (!UserObject.Instance.IsMe(jsonObject.UserId))
                        {
                            Chat.Instance.CreateChatMessage(jsonObject);
                        }
                    }
                },
                {
                    "/alliances/:id/members",
                    serverEvent =>
                    {
                        // New alliance member
                        Debugger.Info("New alliance member!", Debugger.LogCategory.EventService);
                        var jsonObject = JsonConvert.DeserializeObject<ClientUser>(serverEvent.Data.ToString());
                        AllianceObject.Instance.AddMember(jsonObject);
                    }
                },
                {
                    "/alliances/:id/requests",
                    serverEvent =>
                    {
                        Debugger.Info("New alliance request/invitation!", Debugger.LogCategory.EventService);
                        var jsonObject =
                            JsonConvert.DeserializeObject<ClientAllianceRequest>(serverEvent.Data.ToString());
                        // The single request is published as a one-element list, like the other
                        // inbox-style messages.
                        MessageHub.Instance.Publish(new TinyInviteRequestMessage(null)
                        {
                            Messages = new List<ClientAllianceRequest> {jsonObject}
                        });
                    }
                },
                {
                    "/users/:id/civilians",
                    serverEvent =>
                    {
                        Debugger.Info("New civilian received!", Debugger.LogCategory.EventService);
                        var civilian = JsonConvert.DeserializeObject<ClientCivilian>(serverEvent.Data.ToString());
                        // The civilian is appended to the pool before the UI refresh, so the
                        // refreshed count already includes it.
                        UserObject.MyUser.CivilianPool.Add(civilian);
                        UserObject.Instance.UserBaseUiValues.UpdateCiviliansUi();
                        AlertsManager.Instance.Add("New civilian received", HudAlertType.Info, HudAlertDuration.Normal);
                    }
                },
                {
                    "/users/:id/messages",
                    serverEvent =>
                    {
                        // New message received! :D
                        Debugger.Info("New message received!", Debugger.LogCategory.EventService);
                        var jsonObject = JsonConvert.DeserializeObject<SharedMessage>(serverEvent.Data.ToString());
                        MessageHub.Instance.Publish(new TinyInboxMessage(null)
                        {
                            Messages = new List<SharedMessage> {jsonObject}
                        });
                    }
                }
            }
            },
            //Update
            {
                RequestMethod.Put,
                new Dictionary<string, Action<SharedEvent>>
                {
                    {
                        "/worlds/:id",
                        serverEvent =>
                        {
                            var gameRound = JsonConvert.DeserializeObject<SharedGameRound>(serverEvent.Data.ToString());
                            // Only the world radius is taken from the round data, and it becomes
                            // the world size.
                            World.Instance.WorldSize = gameRound.WorldRadius;
                            Debugger.Info("World data changed!", Debugger.LogCategory.EventService);
                        }
                    },
                    {
                        "/achievements/:id/tasks/:id",
                        serverEvent =>
                        {
                            // The whole handler is wrapped so that a non-numeric segment, an
                            // unknown achievement or a failing manager call is logged instead of
                            // being thrown out of ExecuteEvent.
                            try
                            {
                                // For '/achievements/5/tasks/2' this code takes element 1 as
                                // achievement id 5 and element 3 as completed level 2.
                                var achievementId = int.Parse(serverEvent.GetEndpointList()[1]);
                                var levelCompletedId = int.Parse(serverEvent.GetEndpointList()[3]);
                                // The task is marked complete before the alert is built, so it
                                // stays recorded even if the title lookup below throws.
                                AchievementsManager.Instance.CompleteTaskAtLevel(achievementId, levelCompletedId);

                                var achievement = Achievements.AchievementsList[achievementId];
                                var title = LanguageManager.getText(achievement.TitleTextId);

                                // A disabled achievement still records the completion, but it only
                                // leaves a log line instead of a player alert.
                                if (!achievement.IsDisabled)
                                {
                                    AlertsManager.Instance.Add("Achievement '" + title + "' at level " + levelCompletedId + " completed", HudAlertType.Info, HudAlertDuration.Long);
                                }
                                else
                                {
                                    Debugger.Info(string.Format("Disabled achievement with id {0} completed task at level {1}", achievement.Id, levelCompletedId), Debugger.LogCategory.Response);
                                }
                            }
                            catch (Exception e)
                            {
                                Debugger.Error(e.Message + ", " + e.StackTrace, Debugger.LogCategory.Response);
                            }
                        }
                    }
                }
            },
            {
                RequestMethod.Delete,
                new Dictionary<string, Action<SharedEvent>>
                {
                    {
                        "/attacks/:id",
                        serverEvent =>
                        {
                            //Attack removed
                            Debugger.Info("Attack removed!", Debugger.LogCategory.EventService);
                            // Element 1 is the attack id. Unlike the achievement handler, a
                            // non-numeric id throws out of ExecuteEvent here.
                            var attackId = int.Parse(serverEvent.GetEndpointList()[1]);
                            Troops.Instance.RemoveAttack(attackId);
                        }
                    },
                    {
                        "/session",
                        a =>
                        {
                            //Session end
                            Debugger.Info("Got logged out!", Debugger.LogCategory.EventService);
                            JalberelGame.Instance.DisplayError(LanguageManager.getText((int)TID.TID_YOU_GOT_LOGGED_OUT), true);
                            // The session hash is cleared only after the logout error has been
                            // shown.
                            Server.Instance.SessionHash = null;
                        }
                    },
                    {
                        "/alliances/:id",
                        serverEvent =>
                        {
                            //Alliance removed
                            Debugger.Info("Alliance removed!", Debugger.LogCategory.EventService);
                            // Element 1 is the id of the removed alliance.
                            var allianceId = int.Parse(serverEvent.GetEndpointList()[1]);
                            AllianceObject.Instance.AllianceRemoved(allianceId);
                        }
                    },
                    {
                        "/alliances/:id/members/:id",
                        serverEvent =>
                        {
                            //Alliance member removed
                            Debugger.Info("Alliance member removed!", Debugger.LogCategory.EventService);
                            // In '/alliances/7/members/42', element 3 is the member id 42.
                            var memberId = int.Parse(serverEvent.GetEndpointList()[3]);
                            // A removal of the current user is skipped here, so only other members
                            // are taken off the member list.
                            if (memberId != UserObject.MyUser.Id)
                            {
                                AllianceObject.Instance.RemoveMember(memberId);
                            }
                        }
                    },
                    {
                        "/bases/:id",
                        a =>
                        {
                            //Base removed
                            Debugger.Info("Base removed!", Debugger.LogCategory.EventService);
                        }
                    },
                    {
                        "/bases/:id/exploration/:id",
                        serverEvent =>
                        {
                            //Exploration removed
                            Debugger.Info("Exploration removed", Debugger.LogCategory.EventService);
                            // Element 3 is the exploration task id. RemoveAll drops every task
                            // with that id and does nothing if none matches.
                            var explorationTaskId = int.Parse(serverEvent.GetEndpointList()[3]);
                            ExplorationManager.Instance.ExploreTasks.RemoveAll(
                                p => p.Id == explorationTaskId);
                        }
                    }
                }
            }
        };
    #endregion
    /// <summary>
    /// Looks up the table for the event's method; a method with no entry in Endpoints makes the
    /// indexer throw KeyNotFoundException. Every pattern in that table is tested, so more than one
    /// handler could run. The anchors keep '/alliances/:id' from matching
    /// '/alliances/7/members/42'.
    /// </summary>
    public static void ExecuteEvent(SharedEvent sharedEvent)
    {
        foreach (var pair in Endpoints[sharedEvent.Method])
        {
            // ':id' is replaced before '/' is escaped, so its own slash gets escaped as well. For
            // example, '/bases/:id/exploration' becomes '^\/bases\/[^\/]*\/exploration$', which
            // matches '/bases/3/exploration'. '[^/]*' also accepts an empty segment, and the
            // expression is rebuilt on every call.
            string p = "^" + pair.Key.Replace(":id", "[^/]*").Replace("/", "\\/") + "$";
            // Matching ignores case, so '/Bases/3/exploration' matches as well.
            if (Regex.IsMatch(sharedEvent.Endpoint, p, RegexOptions.IgnoreCase))
            {
                pair.Value(sharedEvent);
            }
        }
    }
}
