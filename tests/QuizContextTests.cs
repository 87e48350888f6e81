/*
 * Integration tests run against the PostgreSQL database named by QUIZ_DB. They store a quiz and
 * read it back in a fresh context, fill the lookup rows twice and count them, and check the
 * cascade deletes on one answered quiz while a second answered quiz must stay whole. Test
 * parallelization is turned off for the assembly because every test writes to that one database.
 * Rows are not removed between runs, so each check filters by ids its own test created.
 * SociologistTests builds its contexts with NewContext, and these tests build their data with its
 * AnsweredQuiz.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;
using QuabeNia.QuizEngine.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuabeNia.QuizEngine.Tests
{
    public class QuizContextTests
    {
        /// <summary>
        /// A context over the database that QUIZ_DB names
        /// </summary>
        public static QuizContext NewContext()
        {
            return new QuizContext(new NpgsqlConnection(Environment.GetEnvironmentVariable("QUIZ_DB")), true);
        }

        [Fact]
        public void QuizIsStoredAndReadBack()
        {
            // The id is carried into a second context so the asserts read values from the
            // database, not the objects tracked by the first.
            long idQuiz;
            using (var context = NewContext())
            {
                context.FillDbDictionaries();
                var quiz = new Quiz { Header = "Habits", Description = "Daily habits" };
                var one = new QuizQuestion { Text = "Tea or coffee?", Order = 1 };
                one.Options.Add(new QuizOption { Text = "Tea", Order = 1 });
                var many = new QuizQuestion { Text = "Sports?", Order = 2, QuizQuestionType = QuizQuestionTypeEnum.MultipleAnswer };
                many.Options.Add(new QuizOption { Text = "Other", Order = 1, QuizOptionType = QuizOptionTypeEnum.Custom });
                quiz.Questions.Add(one);
                quiz.Questions.Add(many);
                context.Quizes.Add(quiz);
                context.SaveChanges();
                idQuiz = quiz.IdQuiz;
            }
            using (var context = NewContext())
            {
                var quiz = context.Quizes.Where(q => q.IdQuiz == idQuiz).FirstOrDefault();
                Assert.Equal("Habits", quiz.Header);
                Assert.Equal("Daily habits", quiz.Description);
                var questions = quiz.Questions.OrderBy(q => q.Order).ToList();
                Assert.Equal(new[] { "Tea or coffee?", "Sports?" }, questions.Select(q => q.Text));
                // QuizQuestionType was never set on this question, so OneAnswer is the stored
                // default; likewise, Predefined is the default for the Tea option checked below.
                Assert.Equal(QuizQuestionTypeEnum.OneAnswer, questions[0].QuizQuestionType);
                Assert.Equal(QuizQuestionTypeEnum.MultipleAnswer, questions[1].QuizQuestionType);
                Assert.Equal(QuizOptionTypeEnum.Predefined, questions[0].Options.Single().QuizOptionType);
                Assert.Equal("Other", questions[1].Options.Single().Text);
                Assert.Equal(QuizOptionTypeEnum.Custom, questions[1].Options.Single().QuizOptionType);
            }
        }

        [Fact]
        public void FillDbDictionariesInsertsTheLookupRowsOnce()
        {
            using (var context = NewContext())
            {
                // The first call, in its own context, makes sure the rows exist whatever state the
                // database is in; the second call must then leave exactly two rows per table.
                context.FillDbDictionaries();
            }
            using (var context = NewContext())
            {
                context.FillDbDictionaries();
                // ToList comes before OrderBy so the sort runs in memory; the stub SQL generator
                // handles scans, filters, projections and limits, but no ORDER BY.
                var questionTypes = context.QuestionTypes.ToList().OrderBy(t => t.IdQuizQuestionType);
                Assert.Equal(new[] { "1 Один ответ", "2 Несколько ответов" },
                    questionTypes.Select(t => t.IdQuizQuestionType + " " + t.Text));
                var optionTypes = context.OptionTypes.ToList().OrderBy(t => t.IdQuizOptionType);
                Assert.Equal(new[] { "1 Предопределённый", "2 Пользовательский" },
                    optionTypes.Select(t => t.IdQuizOptionType + " " + t.Text));
            }
        }

        [Fact]
        public void CascadeDeletesRemoveAllThatDependsOnTheRow()
        {
            // Two answered quizzes are built: idKept is never deleted and is checked at the end to
            // show the cascades stayed inside the other quiz.
            var idKept = SociologistTests.AnsweredQuiz();
            var idQuiz = SociologistTests.AnsweredQuiz();
            using (var context = NewContext())
            {
                var quiz = context.Quizes.Where(q => q.IdQuiz == idQuiz).FirstOrDefault();
                var questions = quiz.Questions.OrderBy(q => q.Order).ToList();
                // Tea is the option respondent 7 chose in AnsweredQuiz, so it has an answer set to
                // remove.
                var tea = questions[0].Options.Single(o => o.Text == "Tea");
                context.CascadeDeleteOption(tea);
                context.SaveChanges();
                AssertGone(context, new QuizQuestion[0], new[] { tea });
                var idQuestion = questions[0].IdQuizQuestion;
                // Deleting an option removes the sets that chose it but keeps the answer to its
                // question, so exactly one answer remains.
                Assert.Single(context.Answers.Where(a => a.IdQuizQuestion == idQuestion).ToList());

                // The options are captured before the delete so that AssertGone can check each of
                // their ids afterwards.
                var options = questions[1].Options.ToList();
                context.CascadeDeleteQuestion(questions[1]);
                context.SaveChanges();
                AssertGone(context, new[] { questions[1] }, options);

                options = questions[0].Options.ToList();
                context.CascadeDeleteQuiz(quiz);
                context.SaveChanges();
                // All questions are passed, questions[1] included; AssertGone queries by id, so
                // the already deleted question passes again.
                AssertGone(context, questions, options);
                Assert.Empty(context.Results.Where(r => r.IdQuiz == idQuiz).ToList());
                Assert.Empty(context.Quizes.Where(q => q.IdQuiz == idQuiz).ToList());
            }
            using (var context = NewContext())
            {
                var quiz = context.Quizes.Where(q => q.IdQuiz == idKept).FirstOrDefault();
                Assert.Single(quiz.Results);
                // The kept quiz is whole: two options per question, one answer per question, and
                // three sets for Tea, Running and Other.
                Assert.Equal(new[] { 2, 2 }, quiz.Questions.Select(q => q.Options.Count));
                Assert.Equal(2, quiz.Questions.Sum(q => context.Answers.Where(a => a.IdQuizQuestion == q.IdQuizQuestion).ToList().Count));
                Assert.Equal(3, quiz.Questions.SelectMany(q => q.Options).Sum(
                    o => context.AnswerSets.Where(s => s.IdQuizOption == o.IdQuizOption).ToList().Count));
            }
        }

        /// <summary>
        /// No row is left of the questions, the answers to them, the options or the sets that chose them
        /// </summary>
        private static void AssertGone(QuizContext context, IEnumerable<QuizQuestion> questions, IEnumerable<QuizOption> options)
        {
            // The checks go by stored id, so they work for entities already deleted through the
            // context.
            foreach (var id in questions.Select(q => q.IdQuizQuestion))
            {
                Assert.Empty(context.Questions.Where(q => q.IdQuizQuestion == id).ToList());
                Assert.Empty(context.Answers.Where(a => a.IdQuizQuestion == id).ToList());
            }
            foreach (var id in options.Select(o => o.IdQuizOption))
            {
                Assert.Empty(context.Options.Where(o => o.IdQuizOption == id).ToList());
                Assert.Empty(context.AnswerSets.Where(s => s.IdQuizOption == id).ToList());
            }
        }
    }
}
