/*
 * Seeds a two-question quiz through a QuizContext, lets a console user take it through a
 * Sociologist, and then reads the stored answers back through a second context. The quiz id is the
 * only value carried from the first context to the Sociologist, which is built from the same
 * connection string. The loop shows the current question and turns the typed option numbers into
 * QuizAnswerSet objects for Answer. When Answer refuses them, the same question is asked again.
 * The loop runs until IsLastQuestion is true, and StopQuiz ends the session before the readback.
 */
using System;
using System.Linq;
using Npgsql;
using QuabeNia.QuizEngine.Model;

namespace QuabeNia.QuizEngine.Example
{
    /// <summary>
    /// Adds a sample quiz, lets the console user take it and prints the saved result.
    /// The connection string is the first argument, else QUIZ_DB.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// A fixed respondent id; the readback prints it again from the saved result.
        /// </summary>
        private const long IdRespondent = 1;

        public static void Main(string[] args)
        {
            var connectionString = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("QUIZ_DB");
            long idQuiz;
            using (var context = new QuizContext(new NpgsqlConnection(connectionString), true))
            {
                // Inserts the question and option type lookup rows; the tests show that a repeated
                // call adds no second copy.
                context.FillDbDictionaries();
                var quiz = new Quiz { Header = "Morning", Description = "A sample quiz" };
                // No QuizQuestionType is set here, and the tests show this is stored as OneAnswer;
                // options left unset are stored as Predefined.
                var drink = new QuizQuestion { Text = "What do you drink in the morning?", Order = 1 };
                drink.Options.Add(new QuizOption { Text = "Tea", Order = 1 });
                drink.Options.Add(new QuizOption { Text = "Coffee", Order = 2 });
                var sports = new QuizQuestion { Text = "Which sports do you do?", Order = 2, QuizQuestionType = QuizQuestionTypeEnum.MultipleAnswer };
                sports.Options.Add(new QuizOption { Text = "Running", Order = 1 });
                sports.Options.Add(new QuizOption { Text = "Swimming", Order = 2 });
                sports.Options.Add(new QuizOption { Text = "Other", Order = 3, QuizOptionType = QuizOptionTypeEnum.Custom });
                quiz.Questions.Add(drink);
                quiz.Questions.Add(sports);
                context.Quizes.Add(quiz);
                context.SaveChanges();
                // SaveChanges has filled in the generated key by now, and only this id outlives
                // the disposed context.
                idQuiz = quiz.IdQuiz;
            }

            var sociologist = new Sociologist(NpgsqlFactory.Instance, connectionString);
            var question = sociologist.StartQuiz(idQuiz, IdRespondent);
            while (true)
            {
                // Sorted by Order so that the shown number maps back by index: typing 2 picks
                // options[1], which is Coffee for the first question.
                var options = question.Options.OrderBy(o => o.Order).ToList();
                Console.WriteLine(question.Text);
                for (var i = 0; i < options.Count; i++)
                {
                    Console.WriteLine("  {0}. {1}", i + 1, options[i].Text);
                }
                var answer = Ask(question.QuizQuestionType == QuizQuestionTypeEnum.OneAnswer ? "Your answer: " : "Your answers: ");
                // Spaces and commas both split the input, so "1, 3" on the sports question gives
                // Running and Other, and the Custom option Other then prompts for its text.
                var sets = answer.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(number => options[int.Parse(number) - 1])
                    .Select(o => new QuizAnswerSet
                        {
                            QuizOption = o,
                            CustomText = o.QuizOptionType == QuizOptionTypeEnum.Custom ? Ask(o.Text + ": ") : string.Empty
                        })
                    .ToList();
                try
                {
                    // A refusal prints its message, and the continue asks the same question again
                    // because NextQuestion is skipped.
                    sociologist.Answer(sets);
                }
                catch (SociologistException e)
                {
                    Console.WriteLine(e.Message);
                    continue;
                }
                // This is tested after Answer, so the last question is answered before the loop
                // ends and NextQuestion is never called past it.
                if (sociologist.IsLastQuestion)
                {
                    break;
                }
                question = sociologist.NextQuestion();
            }
            sociologist.StopQuiz();

            using (var context = new QuizContext(new NpgsqlConnection(connectionString), true))
            {
                var quiz = context.Quizes.Where(q => q.IdQuiz == idQuiz).FirstOrDefault();
                // Enumerates each question's options so they are loaded into this context before
                // the answer sets that point at them are read.
                quiz.Questions.ForEach(q => q.Options.ToList());
                // This run created the quiz, so exactly one result is expected; Single throws
                // otherwise.
                var result = quiz.Results.Single();
                Console.WriteLine("Saved for respondent {0}:", result.IdRespondent);
                var answers = context.Answers.Where(a => a.IdQuizResult == result.IdQuizResult).ToList();
                foreach (var answer in answers.OrderBy(a => a.QuizQuestion.Order))
                {
                    var sets = context.AnswerSets.Where(s => s.IdQuizAnswer == answer.IdQuizAnswer).ToList();
                    Console.WriteLine("  {0} {1}", answer.QuizQuestion.Text, string.Join(", ", sets
                        .OrderBy(s => s.QuizOption.Order)
                        .Select(s => s.CustomText == string.Empty ? s.QuizOption.Text : s.QuizOption.Text + " (" + s.CustomText + ")")));
                }
            }
        }

        private static string Ask(string prompt)
        {
            Console.Write(prompt);
            // End of input gives an empty string, never null, and an empty answer yields no sets.
            return Console.ReadLine() ?? string.Empty;
        }
    }
}
