/*
 * Static helpers for translated text. The Get overloads pass straight through to
 * LocalizationManager.GetTermTranslation. Each property looks up one fixed term on every read, so
 * its result follows the current language.
 */
namespace I2.Loc
{
	public static class ScriptLocalization
	{
		/// <summary>
		/// Applies the RTL fix only when the current language is right-to-left.
		/// </summary>
		public static string Get(string Term)
		{
			return LocalizationManager.GetTermTranslation(Term, LocalizationManager.IsRight2Left);
		}

		/// <summary>
		/// Lets the caller force or skip the RTL fix regardless of the current language.
		/// </summary>
		public static string Get(string Term, bool FixForRTL)
		{
			return LocalizationManager.GetTermTranslation(Term, FixForRTL);
		}

		public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL)
		{
			return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL);
		}

		/// <summary>
		/// The ignoreNumbers flag is forwarded unchanged along with the line length.
		/// </summary>
		public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL, bool  ignoreNumbers )
		{
			return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreNumbers);
		}

        /// <summary>
        /// Most property names are the term with spaces and punctuation replaced by underscores.
        /// The lookup key is always the exact string given to Get.
        /// </summary>
        public static string yes
        {
            get{return Get("yes");}
        }

        /// <summary>
        /// The key here includes the exclamation mark, so a translation must exist under "above
        /// average!" exactly.
        /// </summary>
        public static string above_average_
        {
            get{return Get("above average!");}
        }

        public static string ask_for_notification
        {
            get{return Get("ask for notification");}
        }

        public static string completed_challenge
        {
            get{return Get("completed challenge");}
        }

        public static string no
        {
            get{return Get("no");}
        }

        public static string notification_permission
        {
            get{return Get("notification permission");}
        }

        public static string new_challenge
        {
            get{return Get("new challenge");}
        }

        public static string new_highscore_
        {
            get{return Get("new highscore!");}
        }

        /// <summary>
        /// The apostrophe and exclamation mark in the key must match the stored term.
        /// </summary>
        public static string today_s_best_
        {
            get{return Get("today's best!");}
        }

        public static string common
        {
            get{return Get("common");}
        }

        public static string rare
        {
            get{return Get("rare");}
        }

        public static string epic
        {
            get{return Get("epic");}
        }

        public static string ranks
        {
            get{return Get("ranks");}
        }

        public static string secrets
        {
            get{return Get("secrets");}
        }

        public static string challenge
        {
            get{return Get("challenge");}
        }

        public static string quit_game
        {
            get{return Get("quit game");}
        }

        public static string quit
        {
            get{return Get("quit");}
        }

        public static string cancel
        {
            get{return Get("cancel");}
        }

        public static string skip_challenge
        {
            get{return Get("skip challenge");}
        }

        public static string buy
        {
            get{return Get("buy");}
        }

        /// <summary>
        /// This property name does not follow its term; the key is the full sentence.
        /// </summary>
        public static string notification_daily
        {
            get{return Get("Don't forget to claim your Daily Reward today!");}
        }

    }
}
