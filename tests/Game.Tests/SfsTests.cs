/*
 * Tests the Sfs2X message layer in two ways. Every entity message in the game's entity namespace
 * is filled by reflection, encoded to binary and decoded back in both key styles. The shared
 * battle room agent is then driven through join, load and start against a local server.
 * SetShortKey changes a process-wide setting, so the round-trip test resets it to the long style
 * in its finally block. PumpUntil is the only thing that advances the agent, and it polls until a
 * flag set by a handler turns true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using com.chameleon.moba.data;
using com.chameleon.moba.entitys;
using GameServer;
using SC.Network;
using Sfs2X.Entities.Data;
using UT_Core;
using Xunit;

namespace Game.Tests
{
    public class SfsTests : WorldTest
    {
        // ProtocolSpec is internal to the game; its UseShortKey picks the key style of every entity.
        private static void SetShortKey(bool value)
        {
            Type spec = typeof(SFSMessage).Assembly.GetType("Assets.Target.App.Game.Network.com.chameleon.moba.data.ProtocolSpec");
            // Singleton<T> exposes one shared spec object through its static singleton property,
            // so this change affects every later encode and decode in the process.
            object singleton = typeof(Singleton<>).MakeGenericType(spec).GetProperty("singleton").GetValue(null);
            spec.GetProperty("UseShortKey").SetValue(singleton, value);
        }

        // Gives every setter a distinct non-default value; entities and lists get filled ones.
        private static object Fill(Type type, int seed)
        {
            object entity = Activator.CreateInstance(type);
            // Only public one-argument methods named set... are filled. Seed grows once per
            // setter, so each field gets its own value: from seed 0, a first int setter gets
            // 1*1000+7 = 1007 and a second float setter gets 2.25.
            foreach (MethodInfo setter in type.GetMethods().Where(m => m.Name.StartsWith("set") && m.GetParameters().Length == 1))
            {
                Type p = setter.GetParameters()[0].ParameterType;
                object value;
                seed++;
                if (p == typeof(int)) value = seed * 1000 + 7;
                else if (p == typeof(float)) value = seed + 0.25f;
                else if (p == typeof(string)) value = "v" + seed;
                else if (p.IsEnum) value = Enum.ToObject(p, 1 + seed % 2);
                else if (p.IsGenericType)
                {
                    IList list = (IList)Activator.CreateInstance(p);
                    list.Add(Fill(p.GetGenericArguments()[0], seed * 10));
                    list.Add(Fill(p.GetGenericArguments()[0], seed * 20));
                    value = list;
                }
                else value = Fill(p, seed * 10);
                setter.Invoke(entity, new[] { value });
            }
            return entity;
        }

        [Fact]
        public void EveryMessageDecodesWhatItEncodedInBothKeyStyles()
        {
            // Messages are found by namespace and base type, so a new message class is covered
            // without listing it. The floor of 19 catches a lookup that finds few or none.
            Type[] messages = typeof(MMO_User).Assembly.GetTypes()
                .Where(t => t.Namespace == "com.chameleon.moba.entitys" && typeof(SFSMessage).IsAssignableFrom(t)).ToArray();
            Assert.True(messages.Length >= 19);
            try
            {
                foreach (bool shortKey in new[] { false, true })
                {
                    SetShortKey(shortKey);
                    foreach (Type type in messages)
                    {
                        SFSMessage sent = (SFSMessage)Fill(type, 0);
                        // Going through ToBinary and NewFromBinaryData makes the round trip pass
                        // through the serialized bytes, not the in-memory object.
                        byte[] wire = ((ISFSObject)sent.encode()).ToBinary();
                        SFSMessage received = (SFSMessage)Activator.CreateInstance(type);
                        received.decode(SFSObject.NewFromBinaryData(wire));
                        // The dump text of both messages is compared, so every filled field must
                        // survive encoding.
                        Assert.Equal(sent.dump(), received.dump());
                    }
                }
                // The key style really differs: a short key on one side reads nothing on the other.
                SetShortKey(true);
                c2c_BattleLoaded loaded = new c2c_BattleLoaded();
                loaded.setPlayerid(5);
                ISFSObject shortForm = (ISFSObject)loaded.encode();
                SetShortKey(false);
                c2c_BattleLoaded read = new c2c_BattleLoaded();
                read.decode(shortForm);
                // Reading a short-key object with long keys finds no playerid and leaves 0 instead
                // of 5, which shows the two styles do not read each other.
                Assert.Equal(0, read.getPlayerid());
            }
            finally
            {
                // Resetting here keeps the long style for other tests even when an assertion above
                // fails.
                SetShortKey(false);
            }
        }

        private static void PumpUntil(BattleRoomAgent agent, Func<bool> done)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!done())
            {
                // Each pass updates the agent and sleeps 5 ms. After 5 seconds the assertion fails
                // instead of looping forever.
                Assert.True(clock.ElapsedMilliseconds < 5000, "timed out");
                agent.Update();
                System.Threading.Thread.Sleep(5);
            }
        }

        [Fact]
        public void AgentJoinsLoadsAndStartsABattleOnTheServerStandIn()
        {
            using (SfsServer server = new SfsServer(0))
            {
                server.MatchWaitMs = 0;
                // This duration is what the start message must carry, checked as 60000 below.
                server.BattleDurationMs = 60000;
                server.Start();

                BattleRoomAgent agent = BattleRoomAgent.singleton;
                agent.Config.ConnectionConfig.Host = "127.0.0.1";
                // The port is read from the server after Start, not fixed.
                agent.Config.ConnectionConfig.Port = server.Port;
                agent.Config.ConnectionConfig.Zone = server.Zone;
                agent.Config.Model = 1;
                agent.Session.PlayerId = 42;
                agent.Session.PlayerName = "alice";
                agent.Session.Profession = 2;

                List<string> received = new List<string>();
                List<int> loaded = new List<int>();
                int duration = 0;
                bool joined = false;
                // The connect handler records the join and sets BlockMessageEvent to false. It is
                // removed in finally because the agent is a shared singleton.
                Action onJoined = () => { joined = true; agent.BlockMessageEvent = false; };
                agent.OnConnected += onJoined;
                agent.addMessageHandler<s2c_startLoading>(msg => received.Add(msg.getName()));
                agent.addMessageHandler<c2c_BattleLoaded>(msg => loaded.Add(((c2c_BattleLoaded)msg).getPlayerid()));
                agent.addMessageHandler<s2c_BattleStart>(msg => { received.Add(msg.getName()); duration = ((s2c_BattleStart)msg).getDuration(); });
                try
                {
                    agent.join();
                    PumpUntil(agent, () => received.Contains("s2c_startLoading"));
                    Assert.True(joined && agent.IsConnected);
                    Assert.False(string.IsNullOrEmpty(agent.BattleToken));

                    // One player and a robot it drives, on opposite sides.
                    MMO_User self = agent.PlayerSelf;
                    Assert.Equal(2, agent.UserCount);
                    Assert.Equal("alice", self.DisplayName);
                    Assert.Equal(PlayerDisplay.Woman, self.getDisplay());
                    MMO_User robot = agent.GetAllUsers().Single(u => !u.IsMine);
                    Assert.Equal(self.getId(), robot.getParentid());
                    Assert.NotEqual(self.getFaction(), robot.getFaction());
                    // Red starts in the north facing south, as its camera looks; Blue the other way.
                    Assert.Equal(Faction.Red, self.getFaction());
                    // The player is at z 88 facing -1 and the robot is at z 8 facing +1.
                    Assert.Equal(new[] { 88f, -1f, 8f, 1f }, new[] { self.getZ(), self.getFwdfacez(), robot.getZ(), robot.getFwdfacez() });

                    // The battle starts only once the robot has loaded too.
                    RequestHelper.LoadedBattle(self.getId());
                    // After only the player's load report, one loaded message arrives but no
                    // start, which shows the server waits for the robot.
                    PumpUntil(agent, () => loaded.Count == 1);
                    Assert.DoesNotContain("s2c_BattleStart", received);
                    RequestHelper.LoadedBattle(robot.getId());
                    PumpUntil(agent, () => received.Contains("s2c_BattleStart"));
                    Assert.Equal(new[] { self.getId(), robot.getId() }, loaded);
                    Assert.Equal(60000, duration);
                    // Both load reports went out through the agent and appear in its send
                    // statistics.
                    Assert.Equal(2, agent.Statistic.SendMessageDetails["c2c_BattleLoaded"].Count);

                    agent.leave();
                    Assert.False(agent.IsConnected);
                    Assert.Null(agent.PlayerSelf);
                }
                finally
                {
                    agent.OnConnected -= onJoined;
                    agent.clearAllMessageHandlers();
                    // Leaving again here, with handlers cleared, keeps a failed assertion from
                    // leaving the shared agent connected or hooked.
                    agent.leave();
                }
            }
        }
    }
}
