/*
 * Turns a chat card's key string into a pack URI for the card's image, which is a resource inside
 * the application assembly, so a binding can show it. A null, empty or whitespace value gives
 * null, and so does any key not listed. Matching is exact and case-sensitive.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Size = System.Windows.Size;

namespace DravoVel.WinUI.Converter
{
    public class ChatCardImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var v = value?.ToString();
            if (string.IsNullOrWhiteSpace(v))
                return null;
            // Each key here also appears in ChatCardImageTextConverter. A key added to one switch
            // has to be added to the other for the card to get both its image and its caption.
            switch (v)
            {
                case "DocRefine":
                    return @"pack://application:,,,/Theme/Images/ChatCard/card_docpolishing.png";
                case "EmailSummary":
                    return @"pack://application:,,,/Theme/Images/ChatCard/card_emailsummary.png";
                case "MeetingSummary":
                    return @"pack://application:,,,/Theme/Images/ChatCard/card_meetingsummary.png";
                case "PPTGenerate":
                    return @"pack://application:,,,/Theme/Images/ChatCard/card_pptgenerate.png";
                case "Translation":
                    return @"pack://application:,,,/Theme/Images/ChatCard/card_translation.png";
                case "MeetingInvitation":
                    return @"pack://application:,,,/Theme/Images/ChatCard/crad_meetinginvite.png";
                case "DocSummary":
                    return @"pack://application:,,,/Theme/Images/ChatCard/card_docsummary.png";
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
