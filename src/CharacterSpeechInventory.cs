/*
 * Holds a fixed table of short spoken lines for thirteen characters, keyed by character name, with
 * each value a list of eight to fifteen quips. Nothing here picks or shows a line: callers look up
 * a name and choose from its list themselves. Both the keys and the lines are ObscuredString from
 * the Anti-Cheat Toolkit, which keeps string contents masked in memory. The plain string literals
 * below become ObscuredString through that type's implicit conversion from string.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Static, so the table exists once for the whole game and is built the first time the class is
/// touched. There are no methods and no instance members, so any logic for choosing, timing or
/// showing a line lives in the code that reads character_lines.
/// </summary>
public static class CharacterSpeechInventory
{
    /// <summary>
    /// Public, static and not readonly, so any caller can add, remove or replace characters or
    /// lines, and every other reader sees the change for the rest of the session. Reading through
    /// the indexer with a name missing from this table, such as character_lines["Alice"], throws
    /// KeyNotFoundException; TryGetValue avoids that. List lengths differ: Giuseppe, Sergei and
    /// Smith have 8 and Johnny has 15. A random pick must therefore use that list's own Count. For
    /// example, Unity's Random.Range(0, list.Count) excludes the upper bound for ints and yields 0
    /// to 14 for Johnny.
    /// </summary>
    public static Dictionary<ObscuredString, List<ObscuredString>> character_lines = new Dictionary<ObscuredString, List<ObscuredString>>()
	{
		{"Bob", new List<ObscuredString>()
			{
				"I remember you, I think, I dunno.",
				"Can we still be friends?",
				"I like you, don’t cry.",
				"I like this place.",
				"What?",
				"Big people make big friends!",
				"I can roll down my own windows!",
				"24 is the highest number!",
				"This is going to hurt, isn’t it?",
				"Forget about it!",
				"I can knock out a horse.",
				"I am happy, are you happy?",
			}
		},
		{"Butch", new List<ObscuredString>()
			{
				"You're going down.",
				"OH YEAAAAAH!",
				"You can’t handle the Butch, BAAAABYYY!",
				"I AM A MAN OF STONE!",
				"I AM STONE, YOU ARE FLESH, THAT IS ALL!",
				"GOOD LUCK, HAHAHAHA!",
				"YO!",
				"You've heard about me.",
				"My abs are Rock Solid.",
				"Hair wax, why do you ask?",
			}
		},
		{"Chuck", new List<ObscuredString>()
			{
				"You're not even trying, soldier!",
				"DISHONORABLE DISCHARGE!",
				"You will be discharged!",
				"The last sound you’ll hear is KTHUNK!",
				"Locked and loaded!",
				"ATTEN-SHUN!",
				"ABOUT FACE! No? Had to try.",
				"March your ass outta here!",
				"Yeah, the helmet works, why do you ask?",
				"HOME OF THE BRAVE!",
			}
		},
		{"Dave", new List<ObscuredString>()
			{
				"Hey.",
				"Great job, you’re doing a great job.",
				"Sup?",
				"You wanna buy some dirt?",
				"I roam with wild dogs.",
				"The world is interconnected!",
				"I've seen you in my mind!",
				"Clean as a whistle!",
				"Clear and present, mostly.",
				"A bullet grazed my hairline.",
				"Papers, please.",
				"Hold on, lemme read some poetry",
				"WHAT HAVE YOU DONE WITH MY HAIR!",
			}
		},
		{"Drake", new List<ObscuredString>()
			{
				"Ya don't say!",
				"I've memorized all the patterns.",
				"Tango, straight ahead!",
				"Oscar Mike. I knew that guy.",
				"This is a real vest, dammit!",
				"It's just S.O.P.",
				"A loaded rifle and a target.",
				"I've got you lined up.",
				"I've seen worse.",
				"I've seen better.",
				"Years of training come down to this moment.",
				"Hey, don’t I know you?",
			}
		},
		{"Gilza", new List<ObscuredString>()
			{
				"Who the hell are you?",
				"You don't belong here!",
				"I'll show you how it should be done!",
				"You again?!",
				"Let's finish this!",
				"Faster than a bullet!",
				"The twinkling of brass on concrete...Mmm!",
				"Mountains of shells, all around me.",
				"Get dead.",
				"9MM, .45, pick your poison.",
			}
		},
		{"Giuseppe", new List<ObscuredString>()
			{
				"We’ve got a real wise-ass here.",
				"I don’t got time for this crap!",
				"Kinda in a hurry here.",
				"You mind not wasting my time?",
				"Get away from me!",
				"We’re in the same business!",
				"Let’s strike a deal!",
				"You like money, right?",
			}
		},
		{"Gondalf", new List<ObscuredString>()
			{
				"Where's my bottle? Oh...",
				"I used to be a student of The Mighty Bottle Academy.",
				"Bottlo-do-abro... co... Meh, I'll just throw it.",
				"Hm... Hmmm... Mmm? Oh! Ah, crap, lost it.",
				"Ugh... A bottle of glue, doo be do!",
				"Am I in history bo.. *hick* why do you ask?",
				"Shelter me f... what's all that blue?",
				"I gave into the works of Bukowski.",
				"West.. North.. South.. East.. Wizards!",
				"Want to see a *hick* magic... I'm tired",
			}
		},
		{"Jessica", new List<ObscuredString>()
			{
				"What's up?",
				"Is this your card?",
				"Do you like magic?",
				"More hat than human!",
				"I'm not just a hat!",
				"I'm down here, jerk!",
				"The top of my head is not a cylinder!",
				"No, it doesn't talk. Why... whatever.",
				"Each inch of hat is an opponent bested!",
				"No, I have a full head of hair!",
			}
		},
		{"Johnny", new List<ObscuredString>()
			{
				"I'm a human being, just like you.",
				"I'm starving.",
				"Oh, right, the duel.",
				"You wouldn’t know it but I’m quite whole.",
				"I’m at peace with my existence.",
				"No, YOU’RE gross!",
				"Do I know you?",
				"Who am I?",
				"What is life?",
				"Doctors refused to study me.",
				"Who are you to judge.",
				"I've already heard all the hole jokes.",
				"This isn’t going to work out for you!",
				"Donut call me names!",
				"Yeah, ahem, I work out!",
			}
		},
		{"Pooli", new List<ObscuredString>()
			{
				"I don't want to hurt you!",
				"I need some money, so sorry bout this!",
				"Do we really need to do this?",
				"Warned you!",
				"Bring it on!",
				"Oh, that... That explains it.",
				"I want to be the best!",
				"I've got this under control.",
				"I've got more than enough bullets.",
				"You again?",
				"Who are you supposed to be?",
			}
		},
		{"Sergei", new List<ObscuredString>()
			{
				"I enjoy life, do you?",
				"We were friends in another life.",
				"Behind you!",
				"You’re looking nice today!",
				"Let’s go to the Deanchester and have a pint!",
				"You seen my mum?",
				"Calculated. Cold. Mostly Cold.",
				"I’ve got perfect aim.",
			}
		},
		{"Smith", new List<ObscuredString>()
			{
				"I don't particularly enjoy your species.",
				"Humanity is a disease, I am the cure.",
				"What? No, I’m not always this dramatic.",
				"Your world is an illusion.",
				"I think another agent took my tie.",
				"Yeah, I wear my sunglasses all the time, why?",
				"1999 was a heck of a year.",
				"We are many, you are not many.",
			}
		},
	};
}
