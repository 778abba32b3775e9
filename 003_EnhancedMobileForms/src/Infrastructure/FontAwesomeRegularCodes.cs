/*
 * Holds a fixed table of icon glyph strings, each exposed as a read-only property that returns a
 * one-character string. Callers reach the values through the shared Current instance, because the
 * properties are instance members rather than static ones. Nothing is computed or cached: every
 * getter returns the same string literal each time.
 */
namespace Enhanced.Mobile.Forms.Infrastructure
{
	/// <summary>
	/// Being internal, the table can be used only inside this assembly.
	/// </summary>
	internal class FontAwesomeRegularCodes
	{
		/// <summary>
		/// The static instance is created once when the type is first used, and the public setter
		/// lets it be replaced. Because none of the properties are virtual and all return literals,
		/// any replacement instance returns the same strings.
		/// </summary>
		public static FontAwesomeRegularCodes Current { get; set; } = new FontAwesomeRegularCodes();
        
        /// <summary>
        /// Each value is a single UTF-16 character in the Unicode Private Use Area (U+E000 to
        /// U+F8FF), so it shows as an icon only when the displaying control uses a font that maps
        /// that code point; in any other font it renders as a placeholder or as nothing. The
        /// property names run in alphabetical order.
        /// </summary>
        public string Address_book => "\uf2b9";
        public string Address_card => "\uf2bb";
        public string Angry => "\uf556";
        public string Arrow_alt_circle_down => "\uf358";
        public string Arrow_alt_circle_left => "\uf359";
        public string Arrow_alt_circle_right => "\uf35a";
        public string Arrow_alt_circle_up => "\uf35b";
        public string Bell => "\uf0f3";
        public string Bell_slash => "\uf1f6";
        public string Bookmark => "\uf02e";
        public string Building => "\uf1ad";
        public string Calendar => "\uf133";
        public string Calendar_alt => "\uf073";
        public string Calendar_check => "\uf274";
        public string Calendar_minus => "\uf272";
        public string Calendar_plus => "\uf271";
        public string Calendar_times => "\uf273";
        public string Caret_square_down => "\uf150";
        public string Caret_square_left => "\uf191";
        public string Caret_square_right => "\uf152";
        public string Caret_square_up => "\uf151";
        public string Chart_bar => "\uf080";
        public string Check_circle => "\uf058";
        public string Check_square => "\uf14a";
        public string Circle => "\uf111";
        public string Clipboard => "\uf328";
        public string Clock => "\uf017";
        public string Clone => "\uf24d";
        public string Closed_captioning => "\uf20a";
        public string Comment => "\uf075";
        public string Comment_alt => "\uf27a";
        public string Comment_dots => "\uf4ad";
        public string Comments => "\uf086";
        public string Compass => "\uf14e";
        public string Copy => "\uf0c5";
        public string Copyright => "\uf1f9";
        public string Credit_card => "\uf09d";
        public string Dizzy => "\uf567";
        public string Dot_circle => "\uf192";
        public string Edit => "\uf044";
        public string Envelope => "\uf0e0";
        public string Envelope_open => "\uf2b6";
        public string Eye => "\uf06e";
        public string Eye_slash => "\uf070";
        public string File => "\uf15b";
        public string File_alt => "\uf15c";
        public string File_archive => "\uf1c6";
        public string File_audio => "\uf1c7";
        public string File_code => "\uf1c9";
        public string File_excel => "\uf1c3";
        public string File_image => "\uf1c5";
        public string File_pdf => "\uf1c1";
        public string File_powerpoint => "\uf1c4";
        public string File_video => "\uf1c8";
        public string File_word => "\uf1c2";
        public string Flag => "\uf024";
        public string Flushed => "\uf579";
        public string Folder => "\uf07b";
        public string Folder_open => "\uf07c";
        public string Frown => "\uf119";
        public string Frown_open => "\uf57a";
        public string Futbol => "\uf1e3";
        public string Gem => "\uf3a5";
        public string Grimace => "\uf57f";
        public string Grin => "\uf580";
        public string Grin_alt => "\uf581";
        public string Grin_beam => "\uf582";
        public string Grin_beam_sweat => "\uf583";
        public string Grin_hearts => "\uf584";
        public string Grin_squint => "\uf585";
        public string Grin_squint_tears => "\uf586";
        public string Grin_stars => "\uf587";
        public string Grin_tears => "\uf588";
        public string Grin_tongue => "\uf589";
        public string Grin_tongue_squint => "\uf58a";
        public string Grin_tongue_wink => "\uf58b";
        public string Grin_wink => "\uf58c";
        public string Hand_lizard => "\uf258";
        public string Hand_paper => "\uf256";
        public string Hand_peace => "\uf25b";
        public string Hand_point_down => "\uf0a7";
        public string Hand_point_left => "\uf0a5";
        public string Hand_point_right => "\uf0a4";
        public string Hand_point_up => "\uf0a6";
        public string Hand_pointer => "\uf25a";
        public string Hand_rock => "\uf255";
        public string Hand_scissors => "\uf257";
        public string Hand_spock => "\uf259";
        public string Handshake => "\uf2b5";
        public string Hdd => "\uf0a0";
        public string Heart => "\uf004";
        public string Hospital => "\uf0f8";
        public string Hourglass => "\uf254";
        public string Id_badge => "\uf2c1";
        public string Id_card => "\uf2c2";
        public string Image => "\uf03e";
        public string Images => "\uf302";
        public string Keyboard => "\uf11c";
        public string Kiss => "\uf596";
        public string Kiss_beam => "\uf597";
        public string Kiss_wink_heart => "\uf598";
        public string Laugh => "\uf599";
        public string Laugh_beam => "\uf59a";
        public string Laugh_squint => "\uf59b";
        public string Laugh_wink => "\uf59c";
        public string Lemon => "\uf094";
        public string Life_ring => "\uf1cd";
        public string Lightbulb => "\uf0eb";
        public string List_alt => "\uf022";
        public string Map => "\uf279";
        public string Meh => "\uf11a";
        public string Meh_blank => "\uf5a4";
        public string Meh_rolling_eyes => "\uf5a5";
        public string Minus_square => "\uf146";
        public string Money_bill_alt => "\uf3d1";
        public string Moon => "\uf186";
        public string Newspaper => "\uf1ea";
        public string Object_group => "\uf247";
        public string Object_ungroup => "\uf248";
        public string Paper_plane => "\uf1d8";
        public string Pause_circle => "\uf28b";
        public string Play_circle => "\uf144";
        public string Plus_square => "\uf0fe";
        public string Question_circle => "\uf059";
        public string Registered => "\uf25d";
        public string Sad_cry => "\uf5b3";
        public string Sad_tear => "\uf5b4";
        /// <summary>
        /// Because every escape uses exactly four hex digits, each string has Length 1, and a code
        /// point above U+FFFF could not be written in this form.
        /// </summary>
        public string Save => "\uf0c7";
        public string Share_square => "\uf14d";
        public string Smile => "\uf118";
        public string Smile_beam => "\uf5b8";
        public string Smile_wink => "\uf4da";
        public string Snowflake => "\uf2dc";
        public string Square => "\uf0c8";
        public string Star => "\uf005";
        public string Star_half => "\uf089";
        public string Sticky_note => "\uf249";
        public string Stop_circle => "\uf28d";
        public string Sun => "\uf185";
        public string Surprise => "\uf5c2";
        public string Thumbs_down => "\uf165";
        public string Thumbs_up => "\uf164";
        public string Times_circle => "\uf057";
        public string Tired => "\uf5c8";
        public string Trash_alt => "\uf2ed";
        public string User => "\uf007";
        public string User_circle => "\uf2bd";
        public string Window_close => "\uf410";
        public string Window_maximize => "\uf2d0";
        public string Window_minimize => "\uf2d1";
        /// <summary>
        /// The property name is the only way to look a glyph up, since the class offers no lookup
        /// by code or by string key.
        /// </summary>
        public string Window_restore => "\uf2d2";
    }
}
