/*
 * Loads the saved set of alert sounds once, makes sure each alert type has an entry, and exposes
 * the typed entries as static fields that the rest of the program reads. The static constructor
 * first fixes up the stored file paths through a chain of string rewrites, then adds defaults for
 * any missing alert types, and then subscribes the scheme to profile save and load events.
 * SoundScheme holds the list and is what gets serialized; when a profile is loaded, its SetObject
 * override repeats the path rewrites and re-points the SoundManager fields. MarketSoundManager
 * uses the timer entries in that list to build a per-market countdown playlist, and each of those
 * sounds plays once.
 */
using System;
using System.Collections.Generic;
using FenleVio.Options;
using FenleVio.CoreDataTypes;
using BetfairAPI.TaskBase;
using System.Xml.Serialization;

namespace FenleVio.Sounds
{
	/// <summary>
	/// Static registry of the current sound scheme. All state here is static and shared by every
	/// instance, including each MarketSoundManager.
	/// </summary>
	public class SoundManager
	{
        /// <summary>
        /// Folder prefix used to build default file paths. It is joined by plain concatenation, as
        /// in Path + "Bet Error.wav", so SoundsDir must end with a separator.
        /// </summary>
        public static readonly string Path = frmMain.SoundsDir;

        /// <summary>
        /// Static field initializers run in textual order before the static constructor body, so
        /// Path and the loaded scheme both exist by the time the constructor walks
        /// SoundScheme.Sounds.
        /// </summary>
        public static SoundScheme SoundScheme = ObjectOptions<SoundScheme>.LoadCoreOptions(new SoundScheme());

        /// <summary>
        /// These typed fields point into SoundScheme.Sounds. They are not copies, so changing a
        /// field's properties changes the list entry that gets saved.
        /// </summary>
        public static SuspendedSound SuspendedSound;
        public static InPlaySound InPlaySound;

        public static FirstMatchSound FirstMatchSound;
        public static SubMatchSound SubMatchSound;
        public static FullMatchSound FullMatchSound;
        public static ErrorMessageSound ErrorMessageSound;
        /// <summary>
        /// Builds a fresh list on every read by filtering the scheme for TimerSound entries, in
        /// list order. Adding to or removing from the returned list does not change the scheme.
        /// </summary>
        public static List<TimerSound> TimerSounds
        {
            get
            {
                List<TimerSound> result = new List<TimerSound>();
                foreach (Sound Sound in SoundScheme.Sounds)
                    if (Sound is TimerSound)
                        result.Add(Sound as TimerSound);
                return result;
            }
        }
        /// <summary>
        /// Runs once, on first use of SoundManager or a subclass. Every path rewrite that uses the
        /// exchange ternary reads BetfairAPITask.BetdaqFlag at that moment, so the flag must
        /// already be set.
        /// </summary>
        static SoundManager()
        {
            // Each entry must have a non-null SoundFile, or the Replace calls below throw and the
            // type fails to initialize.
            foreach (Sound Sound in SoundScheme.Sounds)
            {
                // If the list holds several sounds of the same type, the last one wins the typed
                // field. The earlier ones stay in the list.
                if (Sound is SuspendedSound)
                    SuspendedSound = Sound as SuspendedSound;
                else if (Sound is InPlaySound)
                    InPlaySound = Sound as InPlaySound;
                else if (Sound is FirstMatchSound)
                    FirstMatchSound = Sound as FirstMatchSound;
                else if (Sound is SubMatchSound)
                    SubMatchSound = Sound as SubMatchSound;
                else if (Sound is FullMatchSound)
                    FullMatchSound = Sound as FullMatchSound;
                else if (Sound is ErrorMessageSound)
                    ErrorMessageSound = Sound as ErrorMessageSound;
                // First stage: moves the seven listed files from the oldest folder segment to the
                // intermediate segment with no exchange suffix. Each pattern includes the leading
                // backslash and the full folder path, so only exact folder and file matches are
                // changed.
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\A DalleVel\Resources\Sounds\a deer.wav",       @"\The Geek\TALLALOR Pro\Resources\Sounds\a deer.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\A DalleVel\Resources\Sounds\a female deer.wav", @"\The Geek\TALLALOR Pro\Resources\Sounds\a female deer.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\A DalleVel\Resources\Sounds\awwcrap.wav",       @"\The Geek\TALLALOR Pro\Resources\Sounds\awwcrap.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\A DalleVel\Resources\Sounds\doh.wav",           @"\The Geek\TALLALOR Pro\Resources\Sounds\doh.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\A DalleVel\Resources\Sounds\okayly dokily.wav", @"\The Geek\TALLALOR Pro\Resources\Sounds\okayly dokily.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\A DalleVel\Resources\Sounds\outa here man.wav", @"\The Geek\TALLALOR Pro\Resources\Sounds\outa here man.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\A DalleVel\Resources\Sounds\sucker.wav",        @"\The Geek\TALLALOR Pro\Resources\Sounds\sucker.wav");

                // Second stage: appends " - " and the exchange name, Betdaq or Betfair, to the
                // intermediate segment for the same seven files. For example, an oldest-folder
                // doh.wav becomes an intermediate doh.wav in stage one, then gains the exchange
                // suffix here, then gets its final folder name from the last line.
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\a deer.wav",       @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\a deer.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\a female deer.wav", @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\a female deer.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\awwcrap.wav",       @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\awwcrap.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\doh.wav",           @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\doh.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\okayly dokily.wav", @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\okayly dokily.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\outa here man.wav", @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\outa here man.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\sucker.wav",        @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\sucker.wav");

                // Third stage covers the alert files. Market Suspended.wav is mapped to
                // awwcrap.wav and In Play.wav to sucker.wav, while the other alert files keep
                // their names and only gain the exchange suffix.
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\Market Suspended.wav",   @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\awwcrap.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\awwcrap.wav",             @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\awwcrap.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\In Play.wav",             @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\sucker.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\sucker.wav",              @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\sucker.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\Bet Error.wav",          @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\Bet Error.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\First Match.wav",        @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\First Match.wav");
                // The pattern here is the Sounds folder, a backslash and then Match.wav. "First
                // Match.wav" has a space before Match, so it does not match, and the line above
                // has already converted it anyway.
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\Match.wav",              @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\Match.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\Fully Matched.wav",     @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\Fully Matched.wav");

                // Must come last. Every earlier rewrite produces the "TALLALOR Pro - " prefix, and
                // this line converts that prefix to the current folder name.
                Sound.SoundFile = Sound.SoundFile.Replace("\\The Geek\\TALLALOR Pro - ", "\\The Geek\\DalleVel - ");

            }
            // Add any remaining new sounds to the manager

            if (SuspendedSound == null)
            {
                // Each missing alert type is created with a default file under Path and appended
                // to the scheme. The typed field and the list entry then refer to the same object.
                SuspendedSound = new SuspendedSound(Path + "Market Suspended.wav");
                SoundScheme.Sounds.Add(SuspendedSound);
            }
            if (InPlaySound == null)
            {
                InPlaySound = new InPlaySound(Path + "Market In-Play.wav");
                SoundScheme.Sounds.Add(InPlaySound);
            }
            if (FirstMatchSound == null)
            {
                FirstMatchSound = new FirstMatchSound(Path + "First Match.wav");
                SoundScheme.Sounds.Add(FirstMatchSound);
            }
            if (SubMatchSound == null)
            {
                SubMatchSound = new SubMatchSound(Path + "Match.wav");
                SoundScheme.Sounds.Add(SubMatchSound);
            }
            if (FullMatchSound == null)
            {
                FullMatchSound = new FullMatchSound(Path + "Fully Matched.wav");
                SoundScheme.Sounds.Add(FullMatchSound);
            }
            if (ErrorMessageSound == null)
            {
                ErrorMessageSound = new ErrorMessageSound(Path + "Bet Error.wav");
                SoundScheme.Sounds.Add(ErrorMessageSound);
            }
            // The count test only adds the five timer sounds (0, 8, 9, 10 and 20 seconds) when the
            // list holds exactly six entries, such as a new scheme that has just received the six
            // defaults above. A list with any other count gets no timer sounds here.
            if (SoundScheme.Sounds.Count == 6)
            {
                SoundScheme.Sounds.Add(new TimerSound(Path + "0 seconds.wav", 0));
                SoundScheme.Sounds.Add(new TimerSound(Path + "8 seconds.wav", 8));
                SoundScheme.Sounds.Add(new TimerSound(Path + "9 seconds.wav", 9));
                SoundScheme.Sounds.Add(new TimerSound(Path + "10 seconds.wav", 10));
                SoundScheme.Sounds.Add(new TimerSound(Path + "20 seconds.wav", 20));
            }

			// Because this runs in the static constructor, each handler is attached once for the
			// life of the process. Both handlers are bound to the scheme object loaded above.
			ProfileSchemeManager.SaveSettingsScheme.EventHandlers += new VoidEventWithParam<string>.DataChangedDelegate<string>(SoundScheme.SaveCustomProfile);
			ProfileSchemeManager.LoadSettingsScheme.EventHandlers += new VoidEventWithParam<string>.DataChangedDelegate<string>(SoundScheme.LoadCustomProfile);
        }
    }

    /// <summary>
    /// XmlInclude tells XmlSerializer about each derived type, so a List&lt;Sound&gt; holding these
    /// subclasses can be written and read back with their concrete types.
    /// </summary>
    [XmlInclude(typeof(TimerSound))]
    [XmlInclude(typeof(InPlaySound))]
    [XmlInclude(typeof(SuspendedSound))]
    [XmlInclude(typeof(FirstMatchSound))]
    [XmlInclude(typeof(SubMatchSound))]
    [XmlInclude(typeof(FullMatchSound))]
    [XmlInclude(typeof(ErrorMessageSound))]
    public class SoundScheme : ObjectOptions<SoundScheme>
    {
        /// <summary>
        /// Readonly only fixes the list reference. SetObject refills this same list, so any code
        /// holding SoundScheme.Sounds sees loaded data without re-fetching it.
        /// </summary>
        public readonly List<Sound> Sounds = new List<Sound>();

        /// <summary>
        /// Copies the loaded sounds into this instance rather than replacing it. It then applies
        /// the same path rewrite chain as the static constructor, so paths from a loaded profile
        /// are converted too, and points the typed fields in SoundManager at the loaded sounds.
        /// </summary>
        protected override void SetObject(object obj)
        {
            // obj must be a SoundScheme. Any other value gives null here, and the next use of it
            // throws.
            SoundScheme SoundScheme = obj as SoundScheme;

            // Clearing and refilling keeps this instance as the live one, so
            // SoundManager.SoundScheme and the event handlers bound to it stay valid.
            Sounds.Clear();
            Sounds.AddRange(SoundScheme.Sounds);

            foreach (Sound Sound in Sounds)
            {
                // Typed fields are only overwritten for types found in the loaded list. A type
                // that is absent leaves the field pointing at the previous object, which is no
                // longer in Sounds.
                if (Sound is SuspendedSound) SoundManager.SuspendedSound = Sound as SuspendedSound;
                else if (Sound is InPlaySound) SoundManager.InPlaySound = Sound as InPlaySound;
                else if (Sound is FirstMatchSound) SoundManager.FirstMatchSound = Sound as FirstMatchSound;
                else if (Sound is SubMatchSound) SoundManager.SubMatchSound = Sound as SubMatchSound;
                else if (Sound is FullMatchSound) SoundManager.FullMatchSound = Sound as FullMatchSound;
                else if (Sound is ErrorMessageSound) SoundManager.ErrorMessageSound = Sound as ErrorMessageSound;
                // Same rewrite chain as the static constructor, applied to loaded entries. Paths
                // that already carry the final folder name match none of the patterns and pass
                // through unchanged.
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\A DalleVel\Resources\Sounds\a deer.wav",       @"\The Geek\TALLALOR Pro\Resources\Sounds\a deer.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\A DalleVel\Resources\Sounds\a female deer.wav", @"\The Geek\TALLALOR Pro\Resources\Sounds\a female deer.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\A DalleVel\Resources\Sounds\awwcrap.wav",       @"\The Geek\TALLALOR Pro\Resources\Sounds\awwcrap.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\A DalleVel\Resources\Sounds\doh.wav",           @"\The Geek\TALLALOR Pro\Resources\Sounds\doh.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\A DalleVel\Resources\Sounds\okayly dokily.wav", @"\The Geek\TALLALOR Pro\Resources\Sounds\okayly dokily.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\A DalleVel\Resources\Sounds\outa here man.wav", @"\The Geek\TALLALOR Pro\Resources\Sounds\outa here man.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\A DalleVel\Resources\Sounds\sucker.wav",        @"\The Geek\TALLALOR Pro\Resources\Sounds\sucker.wav");

                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\a deer.wav",       @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\a deer.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\a female deer.wav", @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\a female deer.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\awwcrap.wav",       @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\awwcrap.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\doh.wav",           @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\doh.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\okayly dokily.wav", @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\okayly dokily.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\outa here man.wav", @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\outa here man.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\sucker.wav",        @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\sucker.wav");

                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\Market Suspended.wav",   @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\awwcrap.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\awwcrap.wav",             @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\awwcrap.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\In Play.wav",             @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\sucker.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\sucker.wav",              @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\sucker.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\Bet Error.wav",          @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\Bet Error.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\First Match.wav",        @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\First Match.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\Match.wav",              @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\Match.wav");
                Sound.SoundFile = Sound.SoundFile.Replace(@"\The Geek\TALLALOR Pro\Resources\Sounds\Fully Matched.wav",     @"\The Geek\TALLALOR Pro - " + (BetfairAPITask.BetdaqFlag.Value == BetfairAPITask.ProductExchange.Betdaq ? "Betdaq" : "Betfair") + @"\Resources\Sounds\Fully Matched.wav");

                // Must stay after every rewrite above, since all of them produce the intermediate
                // prefix that this line renames.
                Sound.SoundFile = Sound.SoundFile.Replace("\\The Geek\\TALLALOR Pro - ", "\\The Geek\\DalleVel - ");
            }
        }

        /// <summary>
        /// Supplies a blank instance for the base ObjectOptions machinery to use.
        /// </summary>
        protected override SoundScheme NewObjectOptions()
        {
            return new SoundScheme();
        }

		/// <summary>
		/// Reads SoundScheme.xml from the given folder. path is joined by concatenation, so it must
		/// end with a separator.
		/// </summary>
		public static SoundScheme Load(string path)
		{
			SoundScheme SoundScheme = ObjectOptions<SoundScheme>.Load(new SoundScheme(), path + "SoundScheme.xml");

			// Turns each stored SoundFile into a path under the given folder by prefixing path.
			// Unlike SetObject, no folder rewrites are applied here.
			foreach (Sound Sound in SoundScheme.Sounds)
				Sound.SoundFile = path + Sound.SoundFile;

			return SoundScheme;
		}
	}

    /// <summary>
    /// Per-market countdown player. It builds its playlist from the shared timer sounds and plays
    /// each one once as the market start time approaches.
    /// </summary>
    public class MarketSoundManager : SoundManager
    {
        /// <summary>
        /// Market start time, compared against API time to get the remaining seconds.
        /// </summary>
        public readonly DateTime MarketTime;
        /// <summary>
        /// Timer sounds still due for this market. Entries are removed as they play, so each plays
        /// at most once per instance.
        /// </summary>
        private readonly List<TimerSound> SoundPlayList = new List<TimerSound>();

        /// <summary>
        /// We create a playlist for this market. Any timer sounds not in the playlist will never play,
        /// just in case the timer is started late.
        /// </summary>
        public MarketSoundManager(DateTime marketTime, DateTime API_Time)
        {
            MarketTime = marketTime;
            // Whole seconds until the market starts, truncated toward zero. It is negative once
            // the start time has passed.
            int MarketTimeInSeconds = (int)(MarketTime - API_Time).TotalSeconds;
            // Only sounds whose mark is still ahead are kept. For example, with 15 seconds left
            // the 0, 8, 9 and 10 second sounds are kept and the 20 second sound is dropped, so it
            // never plays late.
            foreach (TimerSound TimerSound in TimerSounds)
                if (MarketTimeInSeconds > TimerSound.Seconds)
                    SoundPlayList.Add(TimerSound);
        }

        /// <summary>
        /// Meant to be called repeatedly as API time advances. Any call where MarketDelay is above
        /// zero plays nothing.
        /// </summary>
        public void PlaySounds(DateTime API_Time, int MarketDelay)
        {
            // The remaining time here uses MarketTime.ToLocalTime(), while the constructor uses
            // MarketTime as it is. Both use API_Time as given.
            int MarketTimeInSeconds = (int)(MarketTime.ToLocalTime() - API_Time).TotalSeconds;

            if (MarketDelay > 0)
                return;

            // Iterates over a copy, so removing played sounds from SoundPlayList inside the loop
            // is allowed.
            foreach (TimerSound TimerSound in SoundPlayList.ToArray())
            {
                // Every pending sound whose mark has been reached plays on the same call. With 9
                // seconds left, for example, both the 10 and 9 second sounds play if neither has
                // played yet.
                if (MarketTimeInSeconds <= TimerSound.Seconds)
                {
                    TimerSound.Play();
                    // Once removed, a sound cannot play again on this instance, even if the
                    // remaining time is computed as larger on a later call.
                    if (SoundPlayList.Contains(TimerSound))
                        SoundPlayList.Remove(TimerSound);
                }
            }
        }
    }

    /// <summary>
    /// A countdown alert that fires when the remaining seconds reach Seconds.
    /// </summary>
    public class TimerSound : Sound
    {
        /// <summary>
        /// Seconds before the market start at which this sound plays. It is a public field, so
        /// XmlSerializer saves and restores it.
        /// </summary>
        public int Seconds;
        public override string Name { get { return TranslationManager.Translate("Audio Alerts Manager", "When countdown reaches..");     } }

		/// <summary>
		/// Public parameterless constructor needed by XmlSerializer. It leaves Seconds at 0 and the
		/// base state as Sound's own default constructor sets it.
		/// </summary>
		public TimerSound()
		{
			// Default constructor
		}

        /// <summary>
        /// preOffTime sets Seconds. The file path is passed to the Sound base unchanged.
        /// </summary>
        public TimerSound(string File, int preOffTime)
            : base(File)
        {
            Seconds = preOffTime;
        }
    }
    /// <summary>
    /// Alert for a suspended market. It is created with a file by the static constructor and
    /// without one by XmlSerializer.
    /// </summary>
    public class SuspendedSound : Sound
    {
        public override string Name { get { return TranslationManager.Translate("Audio Alerts Manager", "When market is suspended");     } }

        public SuspendedSound(string File)
            : base(File)
        {
        }
		public SuspendedSound()
		{
			// Default constructor
		}
	}
    public class InPlaySound : Sound
    {
        public override string Name { get { return TranslationManager.Translate("Audio Alerts Manager", "When market is turned In-Play"); } }

        public InPlaySound(string File)
            : base(File)
        {
        }
		public InPlaySound()
		{
			// Default constructor
		}
	}

    public class FirstMatchSound : Sound
    {
        public override string Name { get { return TranslationManager.Translate("Audio Alerts Manager", "When a bet is first matched");     } }

        public FirstMatchSound(string File)
            : base(File)
        {
            // The match and error alerts are created switched off when built with a file.
            // Deserialized instances use the constructor without a file, so their Enabled value
            // comes from the saved data instead.
            Enabled = false;
        }
		public FirstMatchSound()
		{
			// Default constructor
		}
	}
    public class SubMatchSound : Sound
    {
        public override string Name { get { return TranslationManager.Translate("Audio Alerts Manager", "When a bet is subsequently matched");    } }

        public SubMatchSound(string File)
            : base(File)
        {
            Enabled = false;
        }
		public SubMatchSound()
		{
			// Default constructor
		}
	}
    public class FullMatchSound : Sound
    {
        public override string Name { get { return TranslationManager.Translate("Audio Alerts Manager", "When a bet is fully matched");       } }

        public FullMatchSound(string File)
            : base(File)
        {
            Enabled = false;
        }
		public FullMatchSound()
		{
			// Default constructor
		}
	}
    public class ErrorMessageSound : Sound
    {
        public override string Name { get { return TranslationManager.Translate("Audio Alerts Manager", "When a bet error message is displayed"); } }

        public ErrorMessageSound(string File)
            : base(File)
        {
            Enabled = false;
        }
		public ErrorMessageSound()
		{
			// Default constructor
		}
	}
}
