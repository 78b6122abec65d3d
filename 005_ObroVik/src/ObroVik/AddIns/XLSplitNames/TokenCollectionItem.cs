using System;
using AddinExpress.MSO;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.XLSplitNames {
  /// <summary>
  /// Contains value and type of token.
  /// </summary>
  [ComVisible(false)]
  class TokenCollectionItem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="TokenCollectionItem"/> class.
    /// </summary>
    /// <param name="AValue">Token's value</param>
    /// <param name="ATokenType">Type of Token</param>
    public TokenCollectionItem(string AValue, TokenValueType ATokenType)
    {
      // Both values are stored exactly as given; a null value or an empty string is not rejected
      // here.
      this.TokenValue = AValue;
      this.TokenType = ATokenType;
    }

    /// <summary>
    /// Gets or sets the value of token.
    /// </summary>
    /// <value>The token value.</value>
    public string TokenValue
    {
      // Read-write, so a token's text can be changed after it has been split out.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the type of the token.
    /// </summary>
    /// <value>The type of the token.</value>
    public TokenValueType TokenType
    {
      // Kept separate from the value so that the same text can be given a different token type.
      get;
      set;
    }
  }
}
