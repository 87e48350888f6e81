using System;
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
                Assert.Equal(QuizQuestionTypeEnum.OneAnswer, questions[0].QuizQuestionType);
                Assert.Equal(QuizQuestionTypeEnum.MultipleAnswer, questions[1].QuizQuestionType);
                Assert.Equal(QuizOptionTypeEnum.Predefined, questions[0].Options.Single().QuizOptionType);
                Assert.Equal("Other", questions[1].Options.Single().Text);
                Assert.Equal(QuizOptionTypeEnum.Custom, questions[1].Options.Single().QuizOptionType);
            }
        }
    }
}
