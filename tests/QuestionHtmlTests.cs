/*
 * Checks the static helpers that need no database: parsing question pairs, swapping them out of an
 * HTML body, SQL quote doubling, change detection and the machine fingerprint.
 */
using System;
using System.Linq;
using AuditCore;
using DataManager;
using Xunit;

namespace Tests
{
    public class QuestionHtmlTests
    {
        [Fact]
        public void ParseQuestionsReadsTypesOptionsAndAnswers()
        {
            var bundles = QuestionHtml.ParseQuestions(Forms.Request(true, false, "a &lt;b&gt;"));

            // Radio, checkbox and text options give Radiobox, Checkbox and Textbox, in page order.
            Assert.Equal(new[] { QuestionType.Radiobox, QuestionType.Checkbox, QuestionType.Textbox }, bundles.Select(b => b.Question.QuestionType).ToArray());
            Assert.Equal(new[] { "Color?", "Fruit?", "Note?" }, bundles.Select(b => b.Question.Content));
            // A pair's code is its label's id, colorq, not the pair id color.
            Assert.Equal("colorq", bundles[0].Question.Code);
            Assert.Equal(new[] { "Red", "Blue" }, bundles[0].AnswerOptions.Select(o => o.Content));
            // Every option is tied to its question through that same code.
            Assert.All(bundles[0].AnswerOptions, o => Assert.Equal("colorq", o.QuestionCode));
            // Only checked options become answers; a text option always does, unescaped.
            Assert.Equal("red", bundles[0].Answers.Single().AnswerOptionCode);
            Assert.Equal("pear", bundles[1].Answers.Single().AnswerOptionCode);
            // The text answer holds the textarea content with &lt; and &gt; turned back into angle
            // brackets.
            Assert.Equal("a <b>", bundles[2].Answers.Single().Content);
            // The option's own tag tells whether it is checked, not the words of its label.
            Assert.Empty(QuestionHtml.ParseQuestion(Forms.Pair("p", "P?", Forms.Option("checkbox", "u", "unchecked", false))).Answers);
        }

        [Fact]
        public void ParseQuestionsTakesTextAndCodeOfAPairWithoutLabel()
        {
            var bundle = QuestionHtml.ParseQuestions("<QuestionPair id='p3'>Free text" + Forms.Option("checkbox", "c1", "A", false) + "</QuestionPair>").Single();

            // Without a label, the text before the first option becomes the question, and the
            // pair's own id, with no q added, becomes its code.
            Assert.Equal("Free text", bundle.Question.Content);
            Assert.Equal("p3", bundle.Question.Code);
            Assert.Empty(bundle.Answers);
            // Null HTML gives an empty list, not an exception.
            Assert.Empty(QuestionHtml.ParseQuestions(null));
        }

        [Fact]
        public void ReplaceQuestionPairSwapsOneOrAllPairsForTheSnippet()
        {
            string one = "<p>a</p>" + Forms.Pair("x", "X?", "") + "<p>b</p>";
            Assert.Equal("<p>a</p>NEW<p>b</p>", QuestionHtml.ReplaceQuestionPair(one, "NEW"));

            string several = "<p>a</p>" + Forms.Pair("x", "X?", "") + "<br/>" + Forms.Pair("y", "Y?", "") + "<p>b</p>";
            // With several pairs, the first is replaced by the snippet and the rest are dropped,
            // while the text between them, here the br, stays.
            Assert.Equal("<p>a</p>NEW<br/><p>b</p>", QuestionHtml.ReplaceQuestionPair(several, "NEW"));
            // HTML without a pair comes back unchanged.
            Assert.Equal("<p>none</p>", QuestionHtml.ReplaceQuestionPair("<p>none</p>", "NEW"));

            Assert.True(QuestionHtml.ContainsQuestionPair(several));
            Assert.False(QuestionHtml.ContainsQuestionPair("<p>none</p>"));
            Assert.False(QuestionHtml.ContainsQuestionPair(null));
        }

        [Fact]
        public void SqlQuotingDoublesAndRestoresQuotes()
        {
            Assert.Equal("O''Neil", SqlQuoting.EscapeSqlText("O'Neil"));
            Assert.Equal("O'Neil", SqlQuoting.UnescapeSqlText("O''Neil"));
            // Null passes through as null.
            Assert.Null(SqlQuoting.EscapeSqlText(null));
        }

        [Fact]
        public void ChangeDetectorSetsTheFlagOnlyOnADifference()
        {
            bool changed = false;
            Assert.Equal("a", ChangeDetector.SetStringIfChanged("a", "a", ref changed));
            // The stored question type is a name string compared with the enum value.
            ChangeDetector.SetQuestionTypeIfChanged("Checkbox", QuestionType.Checkbox, ref changed);
            ChangeDetector.SetDateTimeIfChanged(new DateTime(2020, 1, 1), new DateTime(2020, 1, 1), ref changed);
            Assert.False(changed);

            ChangeDetector.SetDateTimeIfChanged(null, new DateTime(2020, 1, 1), ref changed);
            Assert.True(changed);
            // Once set, the flag stays set.
            ChangeDetector.SetStringIfChanged("a", "a", ref changed);
            Assert.True(changed);

            changed = false;
            // DBNull counts as different from any type.
            ChangeDetector.SetQuestionTypeIfChanged(DBNull.Value, QuestionType.Radiobox, ref changed);
            Assert.True(changed);
            changed = false;
            ChangeDetector.SetQuestionTypeIfChanged("Radiobox", QuestionType.Textbox, ref changed);
            Assert.True(changed);
            // The stored name must match the enum name's case: lowercase radiobox throws
            // ArgumentException rather than counting as a change.
            Assert.Throws<ArgumentException>(() => ChangeDetector.SetQuestionTypeIfChanged("radiobox", QuestionType.Radiobox, ref changed));
        }

        [Fact]
        public void MachineFingerprintIsReadFromThisMachine()
        {
            byte[] first = MachineFingerprint.ComputeFingerprint();
            Assert.True(first.Length > 2);
            // Two calls on one machine must give the same bytes.
            Assert.Equal(first, MachineFingerprint.ComputeFingerprint());
        }
    }
}
