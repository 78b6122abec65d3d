/*
 * Splits one full-name string into prefix, first, middle, last and suffix parts. Parse trims the
 * text and resets state. ParseSyntax then breaks it into word and comma tokens, and ParseGrammar
 * tags each token with a role using one of two state machines, chosen by whether the name looks
 * written as "Last, First". SplitFirstAndMiddleNames moves some first-name tokens into the middle
 * name, and ConcatenateTokensByType joins tokens by role into NameParts. The four word lists must
 * be sorted by the caller with the comparers the Is* checks pass to BinarySearch.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.XLSplitNames {
  [ComVisible(false)]
  internal class NameParser {
    /// <summary>
    /// Tokens of the current name in text order. The grammar passes retag them in place and insert
    /// one when splitting two initials.
    /// </summary>
    public readonly LinkedList<TokenCollectionItem> Tokens;
    public readonly List<string> Prefixes;
    public readonly List<string> Suffixes;
    public readonly List<string> LastNamePrefixes;
    public readonly List<string> LastNamePrefixesExceptions;
    /// <summary>
    /// Result of the last Parse: every part is always present and stays empty when not found.
    /// </summary>
    public readonly Dictionary<NamePartValues, string> NameParts;

    private const string WORDS_COMMA_SEPARATOR = ",";

    public NameParser() {

      this.Tokens = new LinkedList<TokenCollectionItem>();
      this.Prefixes = new List<string>();
      this.Suffixes = new List<string>();
      this.LastNamePrefixes = new List<string>();
      this.LastNamePrefixesExceptions = new List<string>();

      this.NameParts = new Dictionary<NamePartValues, string> {
        { NamePartValues.Prefix, String.Empty },
        { NamePartValues.FirstName, String.Empty },
        { NamePartValues.MiddleName, String.Empty },
        { NamePartValues.LastName, String.Empty },
        { NamePartValues.Suffix, String.Empty }
      };
    }

    public string FullName { get; private set; }

    /// <summary>
    /// Cursor shared by both grammar state machines, moved by GetFirstToken, GetNextToken and the
    /// two-initials split.
    /// </summary>
    private LinkedListNode<TokenCollectionItem> CurrentToken { get; set; }
    private bool InverseNameOrder { get; set; }

    private void Clear() {
      this.InverseNameOrder = false;

      // Keys are copied to a list first, so the dictionary is not written while its key collection
      // is being enumerated.
      foreach (var np in new List<NamePartValues>(NameParts.Keys)) {
        NameParts[np] = String.Empty;
      }

      this.Tokens.Clear();
    }

    /// <summary>
    /// Returns true when at least a first or last name was found. Clear runs before parsing, so a
    /// blank input leaves every part empty.
    /// </summary>
    public bool Parse(string AFullName) {
      this.FullName = XLTrim(AFullName);
      this.Clear();

      return ParseSyntax() && ParseGrammar();
    }

    private string XLTrim(string AFullName) {
      return AFullName.Trim();
    }

    /// <summary>
    /// Tokens are maximal runs of non-space, non-comma characters, and each comma is its own token:
    /// "Smith,J. R." gives Smith, a comma, J. and R. FullName[wordEnd] stays in range because
    /// FullName is trimmed, so skipping spaces always stops at a non-space character.
    /// </summary>
    private bool ParseSyntax() {
      Tokens.Clear();

      if (String.IsNullOrEmpty(FullName.Trim())) {
        return false;
      }

      int n = FullName.Length - 1;
      int wordBegin = 0;
      int wordEnd = -1;

      while (wordBegin <= n) {
        while (wordBegin <= n && Char.IsWhiteSpace(FullName[wordBegin])) {
          wordBegin++;
        }

        wordEnd = wordBegin;

        if (FullName[wordEnd] == WORDS_COMMA_SEPARATOR[0]) {
          Tokens.AddLast(new TokenCollectionItem(FullName[wordEnd].ToString(), TokenValueType.CommaSeparator));
          wordBegin++;
        } else {
          while (wordEnd <= n &&
                 !Char.IsWhiteSpace(FullName[wordEnd]) &&
                 !(FullName[wordEnd] == WORDS_COMMA_SEPARATOR[0])) {
            wordEnd++;
          }

          if (wordEnd - wordBegin > 0) {
            Tokens.AddLast(new TokenCollectionItem(FullName.Substring(wordBegin, wordEnd - wordBegin),
                                                   TokenValueType.Unprocessed));
          }

          wordBegin = wordEnd;
        }
      }

      return Tokens.Count > 0;
    }

    /// <summary>
    /// The name counts as "Last, First" when the token right after the first comma is an initial,
    /// two initials or contains a dot, and is not a suffix. "Smith, J. R." is inverse; "Smith,
    /// John" is not; "John Smith, Jr." is not if Jr. is in Suffixes.
    /// </summary>
    private bool CheckInverseNameOrder() {
      bool inverseNameOrder = false;
      LinkedListNode<TokenCollectionItem> commaToken = null;
      LinkedListNode<TokenCollectionItem> nextToken = null;

      commaToken = null;

      for (LinkedListNode<TokenCollectionItem> token = Tokens.First; token != null; token = token.Next) {
        if (token.Value.TokenValue == WORDS_COMMA_SEPARATOR) {
          commaToken = token;
          break;
        }
      }

      if (commaToken != null) {
        nextToken = commaToken.Next;

        if (nextToken != null) {
          inverseNameOrder = (IsInitial(nextToken.Value) || IsTwoInitials(nextToken.Value) ||
                             nextToken.Value.TokenValue.IndexOf('.') >= 0) && !IsSuffix(nextToken.Value);
        }
      }

      return inverseNameOrder;
    }

    /// <summary>
    /// Joins each role's tokens with spaces in text order, then trims; Unprocessed and comma tokens
    /// are dropped.
    /// </summary>
    private void ConcatenateTokensByType() {
      foreach (TokenCollectionItem token in this.Tokens) {
        switch (token.TokenType) {
          case TokenValueType.Prefix:
            this.NameParts[NamePartValues.Prefix] = this.NameParts[NamePartValues.Prefix] + " " + token.TokenValue;
            break;
          case TokenValueType.FirstName:
            this.NameParts[NamePartValues.FirstName] = this.NameParts[NamePartValues.FirstName] + " " + token.TokenValue;
            break;
          case TokenValueType.MiddleName:
            this.NameParts[NamePartValues.MiddleName] = this.NameParts[NamePartValues.MiddleName] + " " + token.TokenValue;
            break;
          case TokenValueType.LastName:
            this.NameParts[NamePartValues.LastName] = this.NameParts[NamePartValues.LastName] + " " + token.TokenValue;
            break;
          case TokenValueType.Suffix:
            this.NameParts[NamePartValues.Suffix] = this.NameParts[NamePartValues.Suffix] + " " + token.TokenValue;
            break;
        }
      }

      foreach (var np in new List<NamePartValues>(NameParts.Keys)) {
        NameParts[np] = NameParts[np].Trim();
      }
    }

    /// <summary>
    /// Retags FirstName tokens as MiddleName. A leading initial followed by a full word keeps both
    /// in the first name: "J. Edgar Hoover" gives first "J. Edgar". The middle name starts at the
    /// first later initial, or right after the first name if there is none: "John Paul Q. Adams"
    /// gives first "John Paul", middle "Q."; "John Quincy Adams" gives middle "Quincy".
    /// </summary>
    private void SplitFirstAndMiddleNames() {
      LinkedListNode<TokenCollectionItem> firstNameToken = null;
      LinkedListNode<TokenCollectionItem> middleNameBeginToken = null;
      LinkedListNode<TokenCollectionItem> currentToken = null;


      for (LinkedListNode<TokenCollectionItem> token = Tokens.First; token != null; token = token.Next) {
        if (token.Value.TokenType == TokenValueType.FirstName) {
          firstNameToken = token;
          break;
        }
      }

      currentToken = null;

      if (firstNameToken != null) {
        if (IsInitial(firstNameToken.Value)) {
          currentToken = firstNameToken.Next;

          if (currentToken != null &&
              currentToken.Value.TokenType == TokenValueType.FirstName &&
              !IsInitial(currentToken.Value)) {
            firstNameToken = currentToken;
            currentToken = currentToken.Next;
          }
        }

        if (firstNameToken != null) {
          middleNameBeginToken = firstNameToken.Next;
          currentToken = middleNameBeginToken;

          while (currentToken != null && currentToken.Value.TokenType == TokenValueType.FirstName) {
            if (IsInitial(currentToken.Value)) {
              middleNameBeginToken = currentToken;
              break;
            }

            currentToken = currentToken.Next;
          }

          currentToken = middleNameBeginToken;

          while (currentToken != null && currentToken.Value.TokenType == TokenValueType.FirstName) {
            currentToken.Value.TokenType = TokenValueType.MiddleName;
            currentToken = currentToken.Next;
          }
        }
      }
    }

    private bool ParseGrammar() {
      bool result = false;

      if (Tokens.Count < 1) {
        return result;
      }

      InverseNameOrder = CheckInverseNameOrder();

      if (InverseNameOrder) {
        ParseGrammarLFM();
      } else {
        ParseGrammarFML();
      }

      SplitFirstAndMiddleNames();
      ConcatenateTokensByType();

      // A name made only of prefixes or suffixes fails.
      result = !String.IsNullOrEmpty(NameParts[NamePartValues.FirstName]) ||
               !String.IsNullOrEmpty(NameParts[NamePartValues.LastName]);

      return result;
    }

    /// <summary>
    /// First-middle-last grammar. Inside the inner loop, continue re-examines the same token under
    /// a new state, and break ends work on it so the outer loop moves on. States only go forward:
    /// Prefix, FirstName, LastName (after a last-name prefix), then Suffix (after a comma or suffix
    /// token).
    /// </summary>
    private void ParseGrammarFML() {
      LinkedListNode<TokenCollectionItem> lastNameToken = null;
      TokenValueType processingLevel = TokenValueType.Unprocessed;

      if (Tokens.Count < 1) {
        return;
      }

      lastNameToken = null;

      GetFirstToken();
      processingLevel = TokenValueType.Prefix;

      while (CurrentToken != null) {
        while (CurrentToken != null) {
          if (processingLevel == TokenValueType.Prefix) {
            if (IsPrefix(CurrentToken.Value)) {
              CurrentToken.Value.TokenType = TokenValueType.Prefix;
              processingLevel = TokenValueType.Prefix;
              break;
            } else {
              processingLevel = TokenValueType.FirstName;
              continue;
            }
          }

          if (processingLevel == TokenValueType.FirstName) {
            if (CurrentToken.Value.TokenValue.Equals(WORDS_COMMA_SEPARATOR) ||
                IsSuffix(CurrentToken.Value)) {
              processingLevel = TokenValueType.Suffix;
              continue;
            } else if (IsLastNamePrefix(CurrentToken.Value)) {
              processingLevel = TokenValueType.LastName;
              continue;
            } else if (IsTwoInitials(CurrentToken.Value)) {
              string TokenStr = CurrentToken.Value.TokenValue;
              CurrentToken.Value.TokenType = TokenValueType.FirstName;
              CurrentToken.Value.TokenValue = TokenStr.Substring(0, 2);

              LinkedListNode<TokenCollectionItem> t = Tokens.AddAfter(CurrentToken,
                  new TokenCollectionItem(TokenStr.Substring(2, 2), TokenValueType.FirstName));
              CurrentToken = t;
            } else {
              CurrentToken.Value.TokenType = TokenValueType.FirstName;
            }

            processingLevel = TokenValueType.FirstName;
            // Remembers the last token tagged in the FirstName or LastName state, which decides
            // the last name after the loop.
            lastNameToken = CurrentToken;
          } else if (processingLevel == TokenValueType.LastName) {
            if (CurrentToken.Value.TokenValue.Equals(WORDS_COMMA_SEPARATOR) ||
                IsSuffix(CurrentToken.Value)) {
              processingLevel = TokenValueType.Suffix;
              continue;
            } else {
              CurrentToken.Value.TokenType = TokenValueType.LastName;

              processingLevel = TokenValueType.LastName;
              lastNameToken = CurrentToken;
            }
          } else if (processingLevel == TokenValueType.Suffix) {
            if (CurrentToken.Value.TokenValue.Equals(WORDS_COMMA_SEPARATOR)) {
              CurrentToken.Value.TokenType = TokenValueType.CommaSeparator;
              GetNextToken();
            }

            if (CurrentToken != null && IsSuffix(CurrentToken.Value)) {
              CurrentToken.Value.TokenType = TokenValueType.Suffix;

              processingLevel = TokenValueType.Suffix;
            } else if (CurrentToken != null) {
              // In the suffix section, a token that is neither a comma nor a suffix is tagged
              // FirstName.
              CurrentToken.Value.TokenType = TokenValueType.FirstName;

              processingLevel = TokenValueType.Suffix;
            }
          }

          break;
        }

        GetNextToken();
      }

      // Without a last-name prefix, the last tagged token becomes the last name unless it is an
      // initial: "John Quincy Adams" gives Adams, while "John Q" leaves Q a first-name token. A
      // lone token stays a first name.
      if (lastNameToken != null &&
         (lastNameToken.Value.TokenType != TokenValueType.LastName)) {
        if (Tokens.Count == 1) {
          lastNameToken.Value.TokenType = TokenValueType.FirstName;
        } else if (!IsInitial(lastNameToken.Value)) {
          lastNameToken.Value.TokenType = TokenValueType.LastName;
        }
      }
    }

    /// <summary>
    /// Last-first grammar: after any leading prefixes, tokens before the first comma form the last
    /// name and later ones the first names, with suffixes after a further comma or suffix. "Smith,
    /// J. R." gives last Smith and first-name tokens J. and R.
    /// </summary>
    private void ParseGrammarLFM() {
      TokenValueType processingLevel = TokenValueType.Unprocessed;

      if (Tokens.Count < 1) {
        return;
      }

      GetFirstToken();
      processingLevel = TokenValueType.Prefix;

      while (CurrentToken != null) {
        while (CurrentToken != null) {
          if (processingLevel == TokenValueType.Prefix) {
            if (IsPrefix(CurrentToken.Value)) {
              CurrentToken.Value.TokenType = TokenValueType.Prefix;
              processingLevel = TokenValueType.Prefix;
              break;
            } else {
              processingLevel = TokenValueType.LastName;
              continue;
            }
          }

          if (processingLevel == TokenValueType.FirstName) {
            if (CurrentToken.Value.TokenValue.Equals(WORDS_COMMA_SEPARATOR) ||
                IsSuffix(CurrentToken.Value)) {
              processingLevel = TokenValueType.Suffix;
              continue;
            } else if (IsTwoInitials(CurrentToken.Value)) {
              string TokenStr = CurrentToken.Value.TokenValue;
              CurrentToken.Value.TokenType = TokenValueType.FirstName;
              CurrentToken.Value.TokenValue = TokenStr.Substring(0, 2);

              LinkedListNode<TokenCollectionItem> t = Tokens.AddAfter(CurrentToken,
                  new TokenCollectionItem(TokenStr.Substring(2, 2), TokenValueType.FirstName));
              CurrentToken = t;
            } else {
              CurrentToken.Value.TokenType = TokenValueType.FirstName;
            }

            processingLevel = TokenValueType.FirstName;
          } else if (processingLevel == TokenValueType.LastName) {
            if (CurrentToken.Value.TokenValue.Equals(WORDS_COMMA_SEPARATOR)) {
              CurrentToken.Value.TokenType = TokenValueType.CommaSeparator;
              processingLevel = TokenValueType.FirstName;
              // Skips the comma and re-examines the next token as a first name; the inner loop's
              // null check covers a trailing comma.
              GetNextToken();
              continue;
            } else {
              CurrentToken.Value.TokenType = TokenValueType.LastName;

              processingLevel = TokenValueType.LastName;
            }
          } else if (processingLevel == TokenValueType.Suffix) {
            if (CurrentToken.Value.TokenValue.Equals(WORDS_COMMA_SEPARATOR)) {
              CurrentToken.Value.TokenType = TokenValueType.CommaSeparator;
              GetNextToken();
            }

            if (CurrentToken != null && IsSuffix(CurrentToken.Value)) {
              CurrentToken.Value.TokenType = TokenValueType.Suffix;

              processingLevel = TokenValueType.Suffix;
            } else {
              // A non-suffix token in the suffix section ends parsing. It and any later tokens
              // stay Unprocessed and are dropped from the output.
              return;
            }
          }

          break;
        }

        GetNextToken();
      }
    }

    private void GetFirstToken() {
      CurrentToken = Tokens.First;
    }
    private void GetNextToken() {
      if (CurrentToken != null) {
        CurrentToken = CurrentToken.Next;
      }
    }

    /// <summary>
    /// A token is a prefix if it is listed, or if it is longer than two characters, ends with a dot
    /// and is not two initials, so an unlisted "Dr." still matches.
    /// </summary>
    private bool IsPrefix(TokenCollectionItem AToken) {
      return this.Prefixes.BinarySearch(AToken.TokenValue, StringComparer.InvariantCultureIgnoreCase) >= 0 ||
             (!IsTwoInitials(AToken) &&
              AToken.TokenValue.Length > 2 &&
              AToken.TokenValue[AToken.TokenValue.Length - 1].Equals('.'));
    }
    private bool IsSuffix(TokenCollectionItem AToken) {
      // Any token with three or more dots is a suffix: "M.B.A." has three, but "Ph.D." has two and
      // must be listed.
      if ((AToken.TokenValue.Split(new char[] { '.' }).Length - 1) >= 3) {
        return true;
      }

      return this.Suffixes.BinarySearch(AToken.TokenValue, StringComparer.InvariantCultureIgnoreCase) >= 0;
    }
    private bool IsLastNamePrefix(TokenCollectionItem AToken) {
      // Exceptions match case-sensitively and override the case-insensitive prefix list.
      if (LastNamePrefixesExceptions.BinarySearch(AToken.TokenValue, StringComparer.InvariantCulture) >= 0) {
        return false;
      }

      return this.LastNamePrefixes.BinarySearch(AToken.TokenValue, StringComparer.InvariantCultureIgnoreCase) >= 0;
    }
    /// <summary>
    /// One letter, optionally followed by a dot: "J" or "J.".
    /// </summary>
    private bool IsInitial(TokenCollectionItem AToken) {
      return (AToken.TokenValue.Length == 1 && Char.IsLetter(AToken.TokenValue[0])) ||
             (AToken.TokenValue.Length == 2 &&
              Char.IsLetter(AToken.TokenValue[0]) &&
              AToken.TokenValue[1].Equals('.'));
    }
    /// <summary>
    /// Exactly letter, dot, letter, dot, as in "J.R.".
    /// </summary>
    private bool IsTwoInitials(TokenCollectionItem AToken) {
      return AToken.TokenValue.Length == 4 &&
             Char.IsLetter(AToken.TokenValue[0]) && AToken.TokenValue[1].Equals('.') &&
             Char.IsLetter(AToken.TokenValue[2]) && AToken.TokenValue[3].Equals('.');
    }
  }
}
