/*
 * Holds one error's code, message box icon and title and message texts in seven languages, and
 * picks the text for the current UI language. Message and Title read the shared culture in
 * ErrMsg.colture on every call, so changing that culture changes what they return. Only the three
 * public fields are written to XML; the two language properties are computed.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace PCApp.Forms
{
	[Serializable]
	public class ErrMessageData
	{
		/// <summary>
		/// The parameterless constructor lets XmlSerializer build the object before it reads the
		/// stored fields. It fills every language slot with a short fixed text and sets a default
		/// code and a Warning icon.
		/// </summary>
		public ErrMessageData(){
			
			
			this.ErrMessage              = new MessageLanguage();
			this.ErrMessage.DeutschMessage    = "demsg";
			this.ErrMessage.DeutschTitle      = "detitle";
			this.ErrMessage.EnglishMessage    = "enmsg";
			this.ErrMessage.EnglishTitle      = "entitle";
			this.ErrMessage.SpanishMessage    = "esmsg";
			this.ErrMessage.SpanishTitle      = "es";
			this.ErrMessage.FrenchMessage     = "frmsg";
			this.ErrMessage.FrenchTitle       = "frtitle";
			this.ErrMessage.ItalianMessage    = "itmst";
			this.ErrMessage.ItalianTitle      = "ittlet";
			this.ErrMessage.JapaneseMassage   = "jamsg";
			this.ErrMessage.JapaneseTitle     = "jatitle";
			this.ErrMessage.NederlandsMessage = "nlasdf";
			this.ErrMessage.NederlandsTitle   = "nlmst";
			this.ErrCode = ErrorCode.adaptorRegistErr;
			this.Icon    = MessageBoxIcon.Warning;
		}
		/// <summary>
		/// Only the Japanese slots get the caller's text. Every other language gets a single space,
		/// so Message and Title return " " in those cultures.
		/// </summary>
		public ErrMessageData(ErrorCode errcode, MessageBoxIcon icon, string message, string title){
			this.ErrCode = errcode;
			this.Icon    = icon;
			
			this.ErrMessage = new MessageLanguage();
			this.ErrMessage.DeutschMessage    =" ";
			this.ErrMessage.DeutschTitle      =" ";
			this.ErrMessage.EnglishMessage    =" ";
			this.ErrMessage.EnglishTitle      =" ";
			this.ErrMessage.SpanishMessage    =" ";
			this.ErrMessage.SpanishTitle      =" ";
			this.ErrMessage.FrenchMessage     =" ";
			this.ErrMessage.FrenchTitle       =" ";
			this.ErrMessage.ItalianMessage    =" ";
			this.ErrMessage.ItalianTitle      =" ";
			this.ErrMessage.JapaneseMassage   = message;
			this.ErrMessage.JapaneseTitle     = title;
			this.ErrMessage.NederlandsMessage =" ";
			this.ErrMessage.NederlandsTitle   =" ";

		}

		public ErrorCode		ErrCode;
		public MessageBoxIcon	Icon;
		/// <summary>
		/// Holds both texts for every language, and Message and Title choose from it.
		/// </summary>
		public MessageLanguage	ErrMessage;
		[XmlIgnore]
		public string Message{
			get{
				// Pads the language code on the right to three characters, so "en" becomes "en "
				// and matches the case labels below. A three-letter code such as "haw" stays
				// unpadded and falls to default.
				string ColConvString = String.Format("{0,-3}",ErrMsg.colture.TwoLetterISOLanguageName);
				switch (ColConvString){
					case "en ":
						return ErrMessage.EnglishMessage;
					case "ja ":
						return ErrMessage.JapaneseMassage;
					case "fr ":
						return ErrMessage.FrenchMessage;
					case "es ":
						return ErrMessage.SpanishMessage;
					case "de ":
						return ErrMessage.DeutschMessage;
					case "nl ":
						return ErrMessage.NederlandsMessage;
					case "it ":
						return ErrMessage.ItalianMessage;
					// A language with no slot gets an empty message.
					default:
						return "";
				}
			}
		}
		[XmlIgnore]
		public string Title{
			get{
				// Chooses the title for the language the same way Message chooses the message.
				string ColConvString = String.Format("{0,-3}",ErrMsg.colture.TwoLetterISOLanguageName);
				switch (ColConvString){
					case "en ":
						return ErrMessage.EnglishTitle;
					case "ja ":
						return ErrMessage.JapaneseTitle;
					case "fr ":
						return ErrMessage.FrenchTitle;
					case "es ":
						return ErrMessage.SpanishTitle;
					case "de ":
						return ErrMessage.DeutschTitle;
					case "nl ":
						return ErrMessage.NederlandsTitle;
					case "it ":
						return ErrMessage.ItalianTitle;
					default:
						return "";
				}
			}
		}
	}
	[Serializable]
	public class MessageLanguage
	{
		/// <summary>
		/// Each slot starts as "", so a slot that is never assigned gives "" rather than null.
		/// </summary>
		public string EnglishTitle    = "";
		public string EnglishMessage  = "";
		public string JapaneseTitle   = "";
		public string JapaneseMassage = "";
		public string FrenchTitle     = "";
		public string FrenchMessage   = "";
		public string SpanishTitle    = "";
		public string SpanishMessage  = "";
		public string DeutschTitle    = "";
		public string DeutschMessage  = "";
		public string NederlandsTitle = "";
		public string NederlandsMessage = "";
		public string ItalianTitle    = "";
		public string ItalianMessage  = "";
	}
}
