/*
 * Measures an SMS text against the character limit of one message and of each segment of a
 * multi-segment message. Update(string) scans the text, asking SMSCharacterDefineSmsTable which
 * table and coding each character needs, and counts the characters that take extra room. Update()
 * then turns those counts into the limits and lengths the properties expose. Both methods share
 * the counters, the position list and the chosen coding, so Update(string) must run first: while
 * _text is still null, Update() throws on Replace.
 */
using System.Collections.ObjectModel;

namespace PelsaTor.UI.Models
{
    public class SMSTextInfo
    {
        private int _maxSymbolCount;
        private int _maxSymbolCountMultiSegment;
        private int _countSingleShift;
        private int _countLockingShift;
        private int _countGSMExtensional;

        private bool _isUnicode;
        private string _text;
        private int _textLength;
        private int _textLengthMultiSegment;

        /// <summary>
        /// Holds the text positions of characters that take two positions (extension-table and
        /// single-shift characters), in ascending order because a rescan clears the list. Update()
        /// uses them to find pairs that would fall at the end of a segment.
        /// </summary>
        private Collection<DoubleCharacterInfo> _doubleCharacterIndexes = new Collection<DoubleCharacterInfo>();

        private struct DoubleCharacterInfo
        {
            private char _character;
            private int _index;

            public DoubleCharacterInfo(char @char, int index)
            {
                _character = @char;
                _index = index;
            }

            public char Character
            {
                get { return _character; }
            }

            public int Index
            {
                get { return _index; }
            }
        }

        /// <summary>
        /// Update() picks its Unicode branch from this coding, not from _isUnicode.
        /// </summary>
        private SMSDataCodingCombinations.SMSDataCodingCombinationsEnum _curentDcc;

        #region public member access

        public int MaxSymbolCount
        {
            get { return _maxSymbolCount; }
        }

        public int MaxSymbolCountForMultiSegment
        {
            get { return _maxSymbolCountMultiSegment; }
        }

        public int CountSingleShift
        {
            get { return _countSingleShift; }
        }
        public int CountLockingShift
        {
            get { return _countLockingShift; }
        }
        public int CountGSMExtensional
        {
            get { return _countGSMExtensional; }
        }
        public bool IsUnicode
        {
            get { return _isUnicode; }
        }

        public string Text
        {
            get { return _text; }
        }

        public int TextLength
        {
            get { return _textLength; }
        }

        public int TextLengthMultiSegment
        {
            get { return _textLengthMultiSegment; }
        }

        public SMSDataCodingCombinations.SMSDataCodingCombinationsEnum CurentDcc
        {
            get { return _curentDcc; }
        }

        #endregion

        #region private support functions

        public void Update()
        {
            // A CRLF pair counts as one character.
            _textLength = _text.Replace("\r\n", " ").Length;

            if (_curentDcc == SMSDataCodingCombinations.SMSDataCodingCombinationsEnum.Unicode)
            {
                // use LOWER limit on Unicode
                _maxSymbolCount = (int)System.Math.Truncate(SMSListManager.Instance.MaxMessageLengthByProvider * 7 / 16.0);
                _maxSymbolCountMultiSegment = _maxSymbolCount - 3;
                _countGSMExtensional = 0;
                _countSingleShift = 0;
                _countLockingShift = 0;
                _doubleCharacterIndexes.Clear();

                _textLengthMultiSegment = _textLength;

                // make sure we aren't over the limit ...
                while (_maxSymbolCount * 16 / 7 > SMSListManager.Instance.MaxMessageLengthByProvider)
                {
                    // With a provider limit of 160, 160*7/16.0 gives 70, and 70*16/7 is 160 in
                    // integer math, which is not above 160. The loop therefore keeps 70, and each
                    // segment holds 67.
                    _maxSymbolCount--;
                }
            }
            else
            {
                // Each extension or single-shift character is counted a second time, because it
                // takes two positions.
                _textLength += _countGSMExtensional + _countSingleShift;

                // If shift characters appear, the limit becomes a fixed 152 (both kinds present)
                // or 155 (one kind present). Otherwise the provider limit applies, with 8 fewer
                // per segment.
                if (_countSingleShift > 0 && _countLockingShift > 0)
                {
                    _maxSymbolCount = 152;
                    _maxSymbolCountMultiSegment = (_maxSymbolCount - 6);
                }
                else if (_countSingleShift > 0 || _countLockingShift > 0)
                {
                    _maxSymbolCount = 155;
                    _maxSymbolCountMultiSegment = (_maxSymbolCount - 6);
                }
                else
                {
                    _maxSymbolCount = SMSListManager.Instance.MaxMessageLengthByProvider;
                    _maxSymbolCountMultiSegment = (_maxSymbolCount - 8);
                }

                int additionalCharCount = 0;

                if (_textLength > _maxSymbolCount)
                {
                    int currentSegmentNumber = 1;

                    for (int i = 0; i < _doubleCharacterIndexes.Count; i++)
                    {
                        DoubleCharacterInfo info = _doubleCharacterIndexes[i];

                        // A character's position moves up by one for each earlier two-position
                        // character (i) and for each filler already added. For example, the third
                        // such character (i = 2) at index 100, after one filler, lands at 103.
                        int calculatedIndex = info.Index + i + additionalCharCount;

                        // Advances to the segment whose last position is at or past this
                        // character.
                        while (calculatedIndex > (_maxSymbolCountMultiSegment * currentSegmentNumber) - 1)
                        {
                            currentSegmentNumber++;
                        }

                        // A pair whose first half lands on a segment's last position cannot be
                        // split, so one extra position is counted. With 152 per segment, a
                        // calculated index of 151 adds one.
                        if (calculatedIndex == (_maxSymbolCountMultiSegment * currentSegmentNumber) - 1)
                            additionalCharCount++;
                    }
                }

                _textLengthMultiSegment = _textLength + additionalCharCount;
            }
        }

        /// <summary>
        /// Starts from the first coding combination and rescans whenever a character needs a
        /// different one, then calls Update().
        /// </summary>
        public void Update(string smsText)
        {
            _text = smsText;
            _textLength = smsText.Replace("\r\n", " ").Length;
            SMSDataCodingCombinations.SMSDataCodingCombinationsEnum tempCurrentDcc = SMSDataCodingCombinations.FirstDcc;

            _countGSMExtensional = 0;
            _countSingleShift = 0;

            _isUnicode = false;

            _countLockingShift = 0;
            _doubleCharacterIndexes.Clear();

            for (int i = 0; i < smsText.Length; i++)
            {
                SMSDataCodingCombinations.SMSDataCodingCombinationsEnum dcc;
                var smsTableGeneral = SMSCharacterDefineSmsTable.DefineSmsTable(smsText[i], tempCurrentDcc, out dcc);
                SMSTableTypes smsTableType = SMSTables.GetSMSTableType(smsTableGeneral);

                // A character that needs Unicode ends the scan, and Update() then discards the
                // other counts.
                if (smsTableType == SMSTableTypes.UnicodeTable)
                {
                    _curentDcc = dcc;
                    _isUnicode = true;

                    Update();
                    return;
                }

                if (tempCurrentDcc != dcc)
                {
                    _countGSMExtensional = 0;
                    _countSingleShift = 0;
                    _countLockingShift = 0;
                    _doubleCharacterIndexes.Clear();

                    tempCurrentDcc = dcc;
                    // Setting i to -1 makes the scan restart at index 0 after the loop increment,
                    // discarding counts made under the old coding.
                    i = -1;
                    continue;
                }

                switch (smsTableType)
                {
                    case SMSTableTypes.GSM7bitTable:
                        // Default-alphabet characters add nothing; only extension-table characters
                        // take two positions.
                        if (smsTableGeneral == SMSTablesGeneral.GSM7bitDefaultAlphabetExtensionTable)
                        {
                            _countGSMExtensional++;
                            _doubleCharacterIndexes.Add(new DoubleCharacterInfo(smsText[i], i));
                        }
                        break;

                    case SMSTableTypes.SingleShiftTable:
                        _countSingleShift++;
                        _doubleCharacterIndexes.Add(new DoubleCharacterInfo(smsText[i], i));
                        break;

                    // Locking-shift characters change the limits but add no length.
                    case SMSTableTypes.LockingShiftTable:
                        _countLockingShift++;
                        break;
                }
            }

            // Reached only when a full pass needed no change of coding.
            _curentDcc = tempCurrentDcc;

            Update();
        }

        #endregion
    }
}
