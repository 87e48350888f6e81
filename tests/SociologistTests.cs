/*
 * Integration tests take quizzes through Sociologist and then read what it stored through a
 * QuizContext. NewQuiz stores the Order 2 question before the Order 1 question, so the tests show
 * that Sociologist asks questions by Order rather than by insertion. AnsweredQuiz runs one
 * complete session, and QuizContextTests reuses it for data to delete. SavedAnswers flattens a
 * quiz's single result into one line per question for comparison. SociologistRefuses checks the
 * three refusal messages and that a session goes on after a refused answer.
 */
using System;
using System.Linq;
using Npgsql;
using QuabeNia.QuizEngine.Model;
using Xunit;

namespace QuabeNia.QuizEngine.Tests
{
    public class SociologistTests
    {
        private static Sociologist NewSociologist()
        {
            // Built from the same QUIZ_DB string as the contexts, so the sessions and the
            // readbacks use one database.
            return new Sociologist(NpgsqlFactory.Instance, Environment.GetEnvironmentVariable("QUIZ_DB"));
        }

        /// <summary>
        /// Stores a quiz whose questions are added out of Order: a MultipleAnswer question (Order 2)
        /// with a Predefined and a Custom option, then a OneAnswer question (Order 1) with two options
        /// </summary>
        private static long NewQuiz()
        {
            using (var context = QuizContextTests.NewContext())
            {
                context.FillDbDictionaries();
                var quiz = new Quiz { Header = "Habits" };
                var many = new QuizQuestion { Text = "Sports?", Order = 2, QuizQuestionType = QuizQuestionTypeEnum.MultipleAnswer };
                many.Options.Add(new QuizOption { Text = "Running", Order = 1 });
                many.Options.Add(new QuizOption { Text = "Other", Order = 2, QuizOptionType = QuizOptionTypeEnum.Custom });
                var one = new QuizQuestion { Text = "Tea or coffee?", Order = 1 };
                one.Options.Add(new QuizOption { Text = "Tea", Order = 1 });
                one.Options.Add(new QuizOption { Text = "Coffee", Order = 2 });
                // The Order 2 question is added first, so insertion order and Order disagree.
                quiz.Questions.Add(many);
                quiz.Questions.Add(one);
                context.Quizes.Add(quiz);
                context.SaveChanges();
                return quiz.IdQuiz;
            }
        }

        /// <summary>
        /// Respondent 7 takes a new quiz: Tea, then Running and Other with "Chess" typed
        /// </summary>
        public static long AnsweredQuiz()
        {
            var idQuiz = NewQuiz();
            var sociologist = NewSociologist();
            // The first question asked is Order 1, even though it was stored second.
            var question = sociologist.StartQuiz(idQuiz, 7);
            Assert.Equal("Tea or coffee?", question.Text);
            // IsLastQuestion is false on the first of the two questions and true on the second.
            Assert.False(sociologist.IsLastQuestion);
            // Uses the single-set Answer overload; CustomText is left unset for the Predefined Tea
            // option.
            sociologist.Answer(new QuizAnswerSet { QuizOption = question.Options.Single(o => o.Text == "Tea") });
            question = sociologist.NextQuestion();
            Assert.Equal("Sports?", question.Text);
            Assert.True(sociologist.IsLastQuestion);
            // Every option of the MultipleAnswer question is chosen, and only the Custom one,
            // Other, gets text.
            sociologist.Answer(sociologist.CurrentQuestion.Options.Select(o => new QuizAnswerSet
                {
                    QuizOption = o,
                    CustomText = o.QuizOptionType == QuizOptionTypeEnum.Custom ? "Chess" : string.Empty
                }).ToList());
            sociologist.StopQuiz();
            return idQuiz;
        }

        /// <summary>
        /// The saved answers of a quiz's one result, a line per question in Order
        /// </summary>
        private static string[] SavedAnswers(long idQuiz, long idRespondent)
        {
            using (var context = QuizContextTests.NewContext())
            {
                var quiz = context.Quizes.Where(q => q.IdQuiz == idQuiz).FirstOrDefault();
                // Loads each question's options into the context so the sets' QuizOption is filled
                // in below.
                quiz.Questions.ForEach(q => q.Options.ToList());
                var result = quiz.Results.Single();
                Assert.Equal(idRespondent, result.IdRespondent);
                var answers = context.Answers.Where(a => a.IdQuizResult == result.IdQuizResult).ToList();
                foreach (var answer in answers)
                {
                    // Each answer's begin time must not be later than its end time.
                    Assert.True(answer.AnswerBegin <= answer.AnswerEnd);
                    // The list is discarded: loading the sets is what fills a.QuizAnswerSet on the
                    // tracked answers used below.
                    context.AnswerSets.Where(s => s.IdQuizAnswer == answer.IdQuizAnswer).ToList();
                }
                // Option text and custom text are joined and then trimmed: "Other" and "Chess"
                // give "Other Chess", while "Running" with empty text gives "Running".
                return answers.OrderBy(a => a.QuizQuestion.Order)
                    .Select(a => a.QuizQuestion.Text + ": " + string.Join(", ", a.QuizAnswerSet
                        .OrderBy(s => s.QuizOption.Order).Select(s => (s.QuizOption.Text + " " + s.CustomText).Trim())))
                    .ToArray();
            }
        }

        [Fact]
        public void RespondentTakesQuizAndResultIsSaved()
        {
            var idQuiz = AnsweredQuiz();
            Assert.Equal(new[] { "Tea or coffee?: Tea", "Sports?: Running, Other Chess" }, SavedAnswers(idQuiz, 7));
        }

        [Fact]
        public void SociologistRefuses()
        {
            var sociologist = NewSociologist();
            // The id -1 names no quiz.
            Assert.Equal("Quiz not found",
                Assert.Throws<SociologistException>(() => sociologist.StartQuiz(-1, 1)).Message);

            long idEmpty;
            using (var context = QuizContextTests.NewContext())
            {
                // A quiz with no questions is refused at StartQuiz.
                var quiz = new Quiz { Header = "Empty" };
                context.Quizes.Add(quiz);
                context.SaveChanges();
                idEmpty = quiz.IdQuiz;
            }
            Assert.Equal("Test doesn't contain any question",
                Assert.Throws<SociologistException>(() => sociologist.StartQuiz(idEmpty, 1)).Message);

            var idQuiz = NewQuiz();
            var options = sociologist.StartQuiz(idQuiz, 8).Options;
            // Both options of the OneAnswer question are refused together, and the session stays
            // on that question, so the single Coffee answer that follows is accepted.
            Assert.Equal("Question acceptes only one answer", Assert.Throws<SociologistException>(
                () => sociologist.Answer(options.Select(o => new QuizAnswerSet { QuizOption = o }).ToList())).Message);
            sociologist.Answer(new QuizAnswerSet { QuizOption = options.Single(o => o.Text == "Coffee") });
            // Stopping after the first of two questions still saves a result holding that one
            // answer.
            sociologist.StopQuiz();
            Assert.Equal(new[] { "Tea or coffee?: Coffee" }, SavedAnswers(idQuiz, 8));
        }
    }
}
