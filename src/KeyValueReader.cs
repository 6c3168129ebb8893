/*
 * Parses line-oriented configuration text one entry at a time. An entry is a bracketed section
 * header, a key and value split at the first key separator, a comment line or a blank line.
 * ReadNext dispatches on the peeked first character in ReadEntry, which hands off to
 * ReadSectionHeader, ReadSetting (then ReadValue and ReadRestOfLine) or ReadComment; these fill
 * the shared key, value and comment builders and set readMode. Each entry that parses consumes its
 * line through the line break, so the next call starts on a fresh line. Within this code only
 * ReadChar consumes input, and it also keeps the line and column counters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

#pragma warning disable 1591

namespace SystemInventory
{
    internal sealed partial class AesCipher
    {
        internal partial class KeyValueReader : IDisposable
        {
            /// <summary>
            /// Returns true after reading one entry of any kind, including a blank or comment-only
            /// line whose readMode is Empty; once end of input is reached or Close has run, it
            /// returns false without reading.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool ReadNext()
            {
                bool result = false;

                if (parseMode != ParseMode.EndOfFile && parseMode != ParseMode.Closed)
                {
                    parseMode = ParseMode.Interactive;
                    result = ReadEntry();
                }

                return result;
            }

            /// <summary>
            /// Skips keys, comments and blank lines until a section header is read; on true
            /// keyBuilder holds the section name, and false means the input has ended.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool ReadNextSection()
            {
                bool result = false;

                while (true)
                {
                    result = ReadNext();

                    if (readMode == EntryKind.Section || !result)
                    {
                        break;
                    }
                }

                return result;
            }

            /// <summary>
            /// Advances to the next key within the current section. Reaching a section header
            /// returns false, but that header is already consumed and is the current entry, so a
            /// caller can read its name and keep calling ReadNextKey to walk the new section.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool ReadNextKey()
            {
                bool result = false;

                while (true)
                {
                    result = ReadNext();

                    if (readMode == EntryKind.Section)
                    {
                        result = false;
                        break;
                    }

                    if (readMode == EntryKind.Key || !result)
                    {
                        break;
                    }
                }

                return result;
            }

            /// <summary>
            /// Clears the entry state before marking the reader closed, so no stale key or value
            /// survives and ReadNext returns false from then on.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Close()
            {
                ClearBuffers();
                parseMode = ParseMode.Closed;

                if (reader != null)
                {
                    reader.Close();
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Dispose()
            {
                Dispose(true);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public char[] GetEmptyChars()
            {
                return new char[0];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ReleaseBuffer(char[] delimiters)
            {
                // ignore
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public char[] GetKeySeparators()
            {
                // Returns a copy, so changing the returned array does not change which characters
                // split keys.
                char[] copy = new char[keySeparators.Length];
                Array.Copy(keySeparators, 0, copy, 0, keySeparators.Length);
                return copy;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetKeySeparators(char[] delimiters)
            {
                // With no separators every setting line would throw in ReadSetting, whose message
                // reads keySeparators[0]; the array is stored by reference, so later changes by
                // the caller take effect, and a null argument fails on the Length read.
                if (delimiters.Length < 1)
                {
                    throw new ArgumentException(App.ResourceStrings.ZZjUuhaX4(7528));
                }
                keySeparators = delimiters;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected virtual void Dispose(bool disposing)
            {
                // The disposed flag makes repeated Dispose calls close the reader only once.
                if (!disposed)
                {
                    reader.Close();
                    disposed = true;

                    if (disposing)
                    {
                        GC.SuppressFinalize(this);
                    }
                }
            }

            /// <summary>
            /// Resets all per-entry output, so an entry that sets nothing, such as a blank line,
            /// reports readMode Empty with empty key, value and comment.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ClearBuffers()
            {
                keyBuilder.Remove(0, keyBuilder.Length);
                valueBuilder.Remove(0, valueBuilder.Length);
                commentBuilder.Remove(0, commentBuilder.Length);
                readMode = EntryKind.Empty;
                hasComment = false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool ReadEntry()
            {
                bool result = true;
                // The character is peeked before anything is consumed, so the chosen handler still
                // sees the first character of the line.
                int ch = PeekChar();
                ClearBuffers();

                // A comment marker at the start of the line makes the whole line a comment; the
                // marker is consumed first so it is not kept in the comment text.
                if (IsCommentMarker(ch))
                {
                    readMode = EntryKind.Empty;
                    ReadChar();
                    ReadComment();
                }
                else
                {
                    switch (ch)
                    {
                        // Leading blanks are skipped and the line is parsed again recursively, so
                        // an indented "  key=v" still becomes a setting; a '\r' before '\n' also
                        // lands here, so "\r\n" reads as a blank line.
                        case ' ':
                        case '\t':
                        case '\r':
                            SkipBlanks();
                            ReadEntry();
                            break;
                        // A blank line: the break is consumed and the entry stays Empty, yet
                        // result is true so callers looping on ReadNext move on.
                        case '\n':
                            ReadChar();
                            break;
                        case '[':
                            ReadSectionHeader();
                            break;
                        // Only here does the reader switch to EndOfFile, which makes each later
                        // ReadNext return false.
                        case -1:
                            parseMode = ParseMode.EndOfFile;
                            result = false;
                            break;
                        // Any other first character starts a key, so a line like "name=value"
                        // reaches ReadSetting.
                        default:
                            ReadSetting();
                            break;
                    }
                }

                return result;
            }

            /// <summary>
            /// The marker is already consumed and leading blanks are skipped, so "; note\n" with
            /// ';' as a marker leaves "note" in commentBuilder after the trim.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ReadComment()
            {
                int ch = -1;
                SkipBlanks();
                hasComment = true;

                // The do-while also appends the line break that ends the loop, but not the end of
                // input; the trim in TrimBuilder strips the line break.
                do
                {
                    ch = ReadChar();
                    if (ch != -1)
                    {
                        commentBuilder.Append((char)ch);
                    }
                }
                while (!IsLineEnd(ch));

                TrimBuilder(commentBuilder);
            }

            /// <summary>
            /// Trims whitespace at both ends by rebuilding the builder; passing null to Trim
            /// selects the whitespace set, so inner spaces are kept.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void TrimBuilder(StringBuilder builder)
            {
                string text = builder.ToString();
                builder.Remove(0, builder.Length);
                builder.Append(text.Trim(null));
            }

            /// <summary>
            /// All characters before the first separator form the key; with separators '=' and ':',
            /// "a:b=c" gives key "a" and value "b=c", because ReadValue does not look for
            /// separators.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ReadSetting()
            {
                int ch = -1;
                readMode = EntryKind.Key;

                while (true)
                {
                    ch = PeekChar();

                    if (IsKeySeparator(ch))
                    {
                        break;
                    }

                    if (IsLineEnd(ch))
                    {
                        // The message names keySeparators[0]; SetKeySeparators rejects empty
                        // arrays, so the first element is always present here.
                        throw new JsonParseException(this, App.ResourceStrings.ZZjUuhaX4(7600) + keySeparators[0]);
                    }

                    keyBuilder.Append((char)ReadChar());
                }

                // Consumes the separator itself before the value is read.
                ReadChar();
                ReadValue();
                // Consumes whatever ReadValue left on the line, such as a trailing comment or the
                // line break.
                ReadRestOfLine();
                // The key is trimmed last, so "name = x" yields key "name".
                TrimBuilder(keyBuilder);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ReadValue()
            {
                int ch = -1;
                bool foundQuote = false;
                // Counts non-whitespace characters peeked so far; a quote opens a quoted value
                // only when it is the first of them.
                int characters = 0;
                // Leading blanks are dropped so an opening quote, if present, is the first
                // character peeked.
                SkipBlanks();

                while (true)
                {
                    ch = PeekChar();

                    if (!IsWhiteSpace(ch))
                    {
                        characters++;
                    }

                    // The first quote is consumed and opens the value; any later quote is consumed
                    // and ends it. "\"a b\"" gives "a b", while an unquoted a"b stops at "a" and
                    // ReadRestOfLine reads and drops the b.
                    if (ch == '"')
                    {
                        ReadChar();

                        if (!foundQuote && characters == 1)
                        {
                            foundQuote = true;
                            continue;
                        }
                        break;
                    }

                    // Reaching the line break or end of input while inside quotes throws.
                    if (foundQuote && IsLineEnd(ch))
                    {
                        throw new JsonParseException(this, App.ResourceStrings.ZZjUuhaX4(7672));
                    }

                    // A backslash followed only by blanks and a line break joins the next line:
                    // the backslash, blanks, any '\r' and the break are dropped. For "a \\\n b"
                    // the value becomes "a  b".
                    if (lineContinuation && ch == '\\')
                    {
                        StringBuilder continuation = new StringBuilder();
                        continuation.Append((char)ReadChar());

                        while (PeekChar() != '\n' && IsWhiteSpace(PeekChar()))
                        {
                            if (PeekChar() == '\r')
                            {
                                ReadChar();
                            }
                            else
                            {
                                continuation.Append((char)ReadChar());
                            }
                        }

                        if (PeekChar() == '\n')
                        {
                            ReadChar();
                            continue;
                        }

                        // When no line break follows, the backslash and the blanks after it are
                        // kept in the value as written.
                        valueBuilder.Append(continuation.ToString());

                        // At the end of input nothing is left to append after the kept text.
                        if (PeekChar() == -1)
                        {
                            break;
                        }
                    }

                    // With stripComments a comment marker ends the value and is left for
                    // ReadRestOfLine; without it, markers stay in the value.
                    if (stripComments && IsCommentMarker(ch))
                    {
                        break;
                    }

                    // The line break is not consumed here; ReadRestOfLine reads it.
                    if (IsLineEnd(ch))
                    {
                        break;
                    }

                    valueBuilder.Append((char)ReadChar());
                }

                // Quoted values keep their inner whitespace; only unquoted values are trimmed.
                if (!foundQuote)
                {
                    TrimBuilder(valueBuilder);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ReadSectionHeader()
            {
                int ch = -1;
                readMode = EntryKind.Section;
                // Consumes the '['; the closing ']' is left to SkipToLineEnd, which reads to the
                // end of the line and discards anything after the header.
                ReadChar();

                while (true)
                {
                    ch = PeekChar();

                    if (ch == ']')
                    {
                        break;
                    }

                    if (IsLineEnd(ch))
                    {
                        throw new JsonParseException(this, App.ResourceStrings.ZZjUuhaX4(7728));
                    }

                    keyBuilder.Append((char)ReadChar());
                }

                SkipToLineEnd();
                // Trimming makes "[ main ]" yield the name "main".
                TrimBuilder(keyBuilder);
            }

            /// <summary>
            /// The first read consumes the character ReadValue stopped at: a line break ends the
            /// entry at once, a comment marker is consumed so ReadComment starts after it, and
            /// other characters, such as those after a closing quote, are read and dropped.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ReadRestOfLine()
            {
                int ch = ReadChar();

                while (!IsLineEnd(ch))
                {
                    if (IsCommentMarker(ch))
                    {
                        // When discardComments is set, the rest of the line is discarded instead of
                        // being kept as a comment.
                        if (discardComments)
                        {
                            SkipToLineEnd();
                        }
                        else
                        {
                            // The trailing comment is kept alongside the key and value; with
                            // stripComments and ';' as a marker, "x=1 ;note" gives value "1" and
                            // comment "note".
                            ReadComment();
                        }
                        return;
                    }

                    ch = ReadChar();
                }
            }

            /// <summary>
            /// Consumes up to and including the line break, or stops at end of input.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void SkipToLineEnd()
            {
                int ch = -1;

                do
                {
                    ch = ReadChar();
                }
                while (!IsLineEnd(ch));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private int ReadChar()
            {
                int ch = reader.Read();

                // lineIndex counts line breaks and fieldIndex restarts at 1, so the column is
                // 1-based; for "ab\nc", reading 'c' leaves fieldIndex at 2.
                if (ch == '\n')
                {
                    lineIndex++;
                    fieldIndex = 1;
                }
                else
                {
                    fieldIndex++;
                }

                return ch;
            }

            /// <summary>
            /// Looks at the next character without consuming it or moving the line and column
            /// counters; callers treat -1 as end of input.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private int PeekChar()
            {
                return reader.Peek();
            }

            /// <summary>
            /// End of input counts as a line end, so each loop that stops at a line break also
            /// stops when the input runs out.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool IsLineEnd(int ch)
            {
                return ch == '\n' || ch == -1;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool IsWhiteSpace(int ch)
            {
                return char.IsWhiteSpace((char)ch);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void SkipBlanks()
            {
                // Stops before the line break, so the caller still sees the end of the line.
                while (PeekChar() != '\n' && IsWhiteSpace(PeekChar()))
                {
                    ReadChar();
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool IsKeySeparator(int ch)
            {
                return Array.IndexOf(keySeparators, (char)ch) >= 0;
            }

            /// <summary>
            /// Used at the start of a line, inside values when stripComments is set, and on the
            /// rest of a setting line.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool IsCommentMarker(int ch)
            {
                return Array.IndexOf(commentMarkers, (char)ch) >= 0;
            }
        }
    }
}
