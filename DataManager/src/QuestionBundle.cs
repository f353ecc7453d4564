/*
 * QuestionBundle groups a parsed question with its answer options and answers. SqlQuoting makes
 * text safe to place inside a single-quoted DataTable.Select filter value.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using AuditCore;

namespace DataManager {
    [Serializable]
    public class QuestionBundle {
        public Question           Question { get; set; }
        public List<Answer>       Answers  { get; set; }
        public List<AnswerOption> AnswerOptions { get; set; }
    }

    public class SqlQuoting
    {
        /// <summary>
        /// Doubles each single quote, for example it's becomes it''s. Null or empty input is
        /// returned unchanged.
        /// </summary>
        public static string EscapeSqlText( string source )
        {
            if ( string.IsNullOrEmpty( source ) ) return source;
            string regexstr = @"'";
            source = Regex.Replace( source, regexstr, "''", RegexOptions.IgnoreCase );
            return source;
        }

        /// <summary>
        /// Reverses EscapeSqlText by turning each doubled quote back into one.
        /// </summary>
        public static string UnescapeSqlText( string source )
        {
            if ( string.IsNullOrEmpty( source ) ) return source;
            string regexstr = @"''";
            source = Regex.Replace( source, regexstr, "'", RegexOptions.IgnoreCase );
            return source;
        }
    }
}
