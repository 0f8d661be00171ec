// Stands in for Android.Text: text watchers, editable text, input types, TextUtils and Html (markup is reduced
// to its text), spannable strings (spans are kept but not drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Java.Lang;

namespace Android.Text
{
    public interface ITextWatcher
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    public interface ISpanned : ICharSequence
    {
    }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
    }

    public interface IEditable : ISpannable
    {
        IEditable Append(string text);
        void Clear();
        IEditable Replace(int st, int en, string text);
        IEditable Insert(int where, string text);
        IEditable Delete(int st, int en);
    }

    public interface IInputFilter
    {
    }

    [Flags]
    public enum SpanTypes
    {
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34,
        InclusiveExclusive = 17,
        InclusiveInclusive = 18,
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        ClassDatetime = 4,
        NumberFlagSigned = 4096,
        NumberFlagDecimal = 8192,
        NumberVariationPassword = 16,
        TextVariationPassword = 128,
        TextVariationVisiblePassword = 144,
        TextVariationEmailAddress = 32,
        TextVariationUri = 16,
        TextVariationFilter = 176,
        TextFlagCapCharacters = 4096,
        TextFlagCapWords = 8192,
        TextFlagMultiLine = 131072,
        TextFlagNoSuggestions = 524288,
    }

    /// <summary>Text with spans: the text is what counts here.</summary>
    public class SpannableString : Java.Lang.Object, ISpannable
    {
        protected string text;
        private readonly List<(Java.Lang.Object What, int Start, int End)> spans = new List<(Java.Lang.Object, int, int)>();

        public SpannableString(string source)
        {
            text = source ?? string.Empty;
        }

        public SpannableString(ICharSequence source) : this(source?.ToString())
        {
        }

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => spans.Add((what, start, end));

        public void RemoveSpan(Java.Lang.Object what) => spans.RemoveAll(s => s.What == what);

        public IEnumerable<Java.Lang.Object> Spans => spans.Select(s => s.What);

        public char CharAt(int index) => text[index];

        public int Length() => text.Length;

        public ICharSequence SubSequenceFormatted(int start, int end) => new Java.Lang.String(text.Substring(start, end - start));

        public IEnumerator<char> GetEnumerator() => text.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => text.GetEnumerator();

        public override string ToString() => text;
    }

    public class SpannableStringBuilder : SpannableString, IEditable
    {
        public SpannableStringBuilder() : base(string.Empty)
        {
        }

        public SpannableStringBuilder(string text) : base(text)
        {
        }

        public SpannableStringBuilder(ICharSequence text) : base(text)
        {
        }

        public IEditable Append(string s)
        {
            text += s;
            return this;
        }

        public SpannableStringBuilder Append(ICharSequence s)
        {
            text += s?.ToString();
            return this;
        }

        public void Clear() => text = string.Empty;

        public IEditable Replace(int st, int en, string s)
        {
            text = text.Substring(0, st) + s + text.Substring(en);
            return this;
        }

        public IEditable Insert(int where, string s) => Replace(where, where, s);

        public IEditable Delete(int st, int en) => Replace(st, en, string.Empty);
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);

        public static bool IsEmpty(ICharSequence str) => str == null || str.Length() == 0;

        public static string Join(string delimiter, IEnumerable<object> tokens) => string.Join(delimiter, tokens);

        public static bool IsDigitsOnly(string str) => str.All(char.IsDigit);

        public enum TruncateAt
        {
            Start = 0,
            Middle = 1,
            End = 2,
            Marquee = 3,
        }
    }

    [Flags]
    public enum FromHtmlOptions
    {
        ModeLegacy = 0,
        ModeCompact = 63,
    }

    public static class Html
    {
        /// <summary>The text of the markup: line breaks and paragraphs as new lines, tags dropped, entities decoded.</summary>
        public static ISpanned FromHtml(string source) => new SpannedText(ToText(source));

        public static ISpanned FromHtml(string source, FromHtmlOptions flags) => FromHtml(source);

        internal static string ToText(string source)
        {
            if (source == null)
                return string.Empty;
            var s = Regex.Replace(source, @"<\s*br\s*/?>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"</\s*p\s*>", "\n\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, "<[^>]*>", string.Empty);
            return WebUtility.HtmlDecode(s).TrimEnd('\n');
        }

        private sealed class SpannedText : SpannableString
        {
            public SpannedText(string text) : base(text)
            {
            }
        }
    }

    public static class Selection
    {
        public static void SetSelection(ISpannable text, int index)
        {
        }
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
    }

    public class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(Android.Graphics.Color color) => ForegroundColor = color;
        public Android.Graphics.Color ForegroundColor { get; }
    }

    public class BackgroundColorSpan : CharacterStyle
    {
        public BackgroundColorSpan(Android.Graphics.Color color) => BackgroundColor = color;
        public Android.Graphics.Color BackgroundColor { get; }
    }

    public class StyleSpan : CharacterStyle
    {
        public StyleSpan(Android.Graphics.TypefaceStyle style) => Style = style;
        public Android.Graphics.TypefaceStyle Style { get; }
    }

    public class UnderlineSpan : CharacterStyle
    {
    }

    public class RelativeSizeSpan : CharacterStyle
    {
        public RelativeSizeSpan(float proportion) => SizeChange = proportion;
        public float SizeChange { get; }
    }

    public class AbsoluteSizeSpan : CharacterStyle
    {
        public AbsoluteSizeSpan(int size, bool dip = false) => Size = size;
        public int Size { get; }
    }

    public abstract class ClickableSpan : CharacterStyle
    {
        public abstract void OnClick(Android.Views.View widget);
    }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod
    {
    }

    public interface IMovementMethod
    {
    }

    public interface IKeyListener
    {
    }

    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        private static readonly PasswordTransformationMethod Shared = new PasswordTransformationMethod();
        public static PasswordTransformationMethod Instance => Shared;
    }

    public class HideReturnsTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        private static readonly HideReturnsTransformationMethod Shared = new HideReturnsTransformationMethod();
        public static HideReturnsTransformationMethod Instance => Shared;
    }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        private static readonly LinkMovementMethod Shared = new LinkMovementMethod();
        public static IMovementMethod Instance => Shared;
    }

    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod
    {
    }

    public class DigitsKeyListener : Java.Lang.Object, IKeyListener
    {
        public DigitsKeyListener(string accepted) => Accepted = accepted;
        public string Accepted { get; }
        public static DigitsKeyListener GetInstance(string accepted) => new DigitsKeyListener(accepted);
    }
}

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions
    {
        WebUrls = 1,
        EmailAddresses = 2,
        PhoneNumbers = 4,
        All = 15,
    }

    public static class Linkify
    {
        public static bool AddLinks(Android.Widget.TextView text, MatchOptions mask) => true;
    }
}
